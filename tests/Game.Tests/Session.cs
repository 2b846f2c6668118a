using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A host session on its own prefs file, with what it prints collected.</summary>
    public sealed class Session
    {
        public readonly List<string> Lines = new List<string>();
        public readonly GameHost Host;
        public readonly string Prefs;

        public Session(string scene, string prefs = null, params string[] options)
        {
            Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
            Engine.Output = Lines.Add;
            var args = new List<string> { scene, "--prefs", Prefs, "--seed", "1" };
            args.AddRange(options);
            Host = new GameHost(args.ToArray());
        }

        /// <summary>Runs the commands (one per line) and returns what they printed.</summary>
        public string Run(string commands)
        {
            int from = Lines.Count;
            foreach (string line in commands.Split('\n'))
                Host.Execute(line);
            return string.Join("\n", Lines.GetRange(from, Lines.Count - from));
        }
    }
}
