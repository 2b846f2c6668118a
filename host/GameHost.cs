// The host program: it does Unity's part. It registers the scenes, loads the first one, runs
// frames of 1/30 s when told, feeds input commands and prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public sealed class GameHost
    {
        public static readonly string[] SceneNames = { "Login", "StartScreen", "NintendoStartScene", "House", "Sandbox" };
        /// <summary>
        /// True after --gamepad, or whenever the first scene is NintendoStartScene even without
        /// that flag.
        /// </summary>
        public bool Gamepad { get; private set; }
        /// <summary>
        /// Set only by the quit handler installed in the constructor; once it is true, Main stops
        /// reading commands and Wait stops stepping frames.
        /// </summary>
        public bool Quit { get; private set; }

        /// <summary>
        /// Reads commands one line at a time until Quit is set or input ends, and always returns 0.
        /// A failing command does not end the run: its message is printed after "[error] " and the
        /// next line is read.
        /// </summary>
        public static int Main(string[] args)
        {
            var host = new GameHost(args);
            bool interactive = !Console.IsInputRedirected;
            string line;
            // The conditions run left to right, so the "> " prompt appears only for a console
            // user, only while Quit is false, and just before each read.
            while (!host.Quit && (interactive ? Prompt() : true) && (line = Console.ReadLine()) != null)
            {
                try { host.Execute(line); }
                catch (Exception e) { Console.WriteLine("[error] " + e.Message); }
            }
            return 0;
        }

        static bool Prompt() { Console.Write("> "); return true; }

        /// <summary>Arguments: [SCENE] [--gamepad] [--seed N] [--prefs FILE].</summary>
        public GameHost(params string[] args)
        {
            // Any argument that is not a flag becomes the first scene, so the last one wins:
            // "House --seed 7 Sandbox" starts in Sandbox with seed 7.
            string first = "Login";
            for (int i = 0; i < args.Length; i++)
            {
                // --seed and --prefs take the next argument by advancing i; when either is the
                // last argument, args[++i] throws IndexOutOfRangeException.
                if (args[i] == "--gamepad") Gamepad = true;
                else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
                else if (args[i] == "--prefs") PlayerPrefs.FilePath = args[++i];
                else first = args[i];
            }
            if (first == "NintendoStartScene") Gamepad = true;
            Engine.Reset();
            Application.QuitHandler = () => Quit = true;
            Scenes.Register(this);
            SceneManager.LoadScene(first);
        }

        /// <summary>Runs one command of DESIGN.md.</summary>
        public void Execute(string line)
        {
            // A null separator array splits on any whitespace and RemoveEmptyEntries drops the
            // gaps, so "  press   Jump " gives ["press", "Jump"].
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # do nothing. A command missing
            // an argument throws IndexOutOfRangeException, which Main reports.
            if (w.Length == 0 || w[0].StartsWith("#")) return;
            switch (w[0])
            {
                case "wait": Wait(F(w[1])); break;
                case "press": Press(w[1]); break;
                // Enum.Parse here is case-sensitive, so an unknown key name throws; a valid one is
                // pressed under KeyCode's own spelling of the name.
                case "key": Press(((KeyCode)Enum.Parse(typeof(KeyCode), w[1])).ToString()); break;
                case "hold": Input.SetButton(w[1], true); break;
                case "release": Input.SetButton(w[1], false); break;
                case "mouse": Input.SetButton("mouse" + w[1], w[2] == "down"); break;
                // The axis name is every word between the command and the last one, so names with
                // spaces work: "axis Mouse X 0.5" sets "Mouse X" to 0.5.
                case "axis": Input.SetAxis(string.Join(" ", w, 1, w.Length - 2), F(w[w.Length - 1])); break;
                // move only sets the movement joystick and leaves the frames to a later wait; look
                // sets the other joystick and runs one frame at once.
                case "move": Joystick(true).SetTouch(new Vector2(F(w[1]), F(w[2])), false); break;
                case "look": Joystick(false).SetTouch(new Vector2(F(w[1]), F(w[2])), true); Frame(); break;
                case "tap": Tap(w[1]); break;
                case "touch": Touch(w[1], w[2] == "down"); break;
                case "set": Set(w[1], w[2]); break;
                case "show": if (w.Length > 1) Pose(w[1]); else Show(); break;
                default: throw new ArgumentException("unknown command: " + w[0]);
            }
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        public void Frame()
        {
            Engine.Step();
            Input.EndFrame();
        }

        public void Wait(float seconds)
        {
            // Rounds to the nearest whole frame count; with frames of 1/30 s, wait 0.5 runs 15
            // frames and wait 0.01 runs none. An exact half rounds to the even count.
            int frames = (int)Math.Round(seconds / Engine.FrameTime);
            for (int i = 0; i < frames && !Quit; i++) Frame();
        }

        void Press(string button)
        {
            // The button is down for exactly one frame and is released after it, so only the next
            // frame sees the release.
            Input.SetButton(button, true);
            Frame();
            Input.SetButton(button, false);
        }

        static ETCJoystick Joystick(bool movement)
        {
            return UnityEngine.Object.FindObjectsOfType<ETCJoystick>().First(j => j.isMovement == movement);
        }

        static GameObject Find(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) throw new ArgumentException("nothing active is named " + name);
            return go;
        }

        static void Tap(string name)
        {
            GameObject go = Find(name);
            var pointer = new PointerEventData(EventSystem.current);
            // A Button takes precedence over a Toggle on the same object; anything else gets
            // OnMouseUpAsButton sent to its scripts.
            if (go.GetComponent<Button>() != null) go.GetComponent<Button>().OnPointerClick(pointer);
            else if (go.GetComponent<Toggle>() != null) go.GetComponent<Toggle>().OnPointerClick(pointer);
            else go.SendMessage("OnMouseUpAsButton");
        }

        static void Touch(string name, bool down)
        {
            var pointer = new PointerEventData(EventSystem.current);
            foreach (var c in Find(name).GetComponents<MonoBehaviour>())
            {
                if (down && c is IPointerDownHandler d) d.OnPointerDown(pointer);
                if (!down && c is IPointerUpHandler u) u.OnPointerUp(pointer);
            }
        }

        static void Set(string name, string value)
        {
            GameObject go = Find(name);
            // A Slider takes a float and a Dropdown an option index; otherwise the Toggle is on
            // only for the exact word "on", and any other value turns it off.
            if (go.GetComponent<Slider>() != null) go.GetComponent<Slider>().value = F(value);
            else if (go.GetComponent<Dropdown>() != null) go.GetComponent<Dropdown>().value = int.Parse(value);
            else go.GetComponent<Toggle>().isOn = value == "on";
        }

        static void Pose(string name)
        {
            Transform t = Find(name).transform;
            Engine.Output("  " + name + " at " + t.position + " rotation " + t.eulerAngles);
        }

        /// <summary>Prints the scene, each active UI element with its text or state, and the player.</summary>
        public void Show()
        {
            Engine.Output("[screen] " + SceneManager.GetActiveScene().name);
            foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
            {
                string state = Describe(c);
                if (state != null) Engine.Output("  " + c.name + ": " + state);
            }
            var player = UnityEngine.Object.FindObjectOfType<Game.Gameplay.Player>();
            if (player != null)
                Engine.Output("  player at " + player.transform.position + " facing " + player.transform.eulerAngles.y.ToString("F0", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Null means the component is not printed. A Dropdown with three options at index 1 prints
        /// that option's text in quotes and "(1 of 3)", the index counting from 0; a Slider at
        /// 0.456 prints 0.46.
        /// </summary>
        static string Describe(Component c)
        {
            switch (c)
            {
                case Button b: return "button" + (b.interactable ? "" : " (disabled)");
                case Toggle t: return t.isOn ? "on" : "off";
                case Slider s: return s.value.ToString("0.##", CultureInfo.InvariantCulture);
                case Dropdown d: return d.options.Count > 0 ? "\"" + d.options[d.value].text + "\" (" + d.value + " of " + d.options.Count + ")" : "empty";
                case Text t: return "\"" + t.text.Replace("\n", "\\n") + "\"";
                // Images on a button, toggle or other Selectable are left out, so a control is
                // listed once and not also as "image".
                case Image i when i.GetComponent<Selectable>() == null: return "image";
                default: return null;
            }
        }
    }
}
