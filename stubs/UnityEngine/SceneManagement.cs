// Stand-in for the Unity engine: scenes (UnityEngine.SceneManagement) and AsyncOperation.
// A scene is a builder that the host registers by name. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Action m_Activate;
        bool m_Activated;
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }

        /// <summary>Called each frame: loading advances to 0.9 in a second, then activates once allowed.</summary>
        internal bool Tick()
        {
            // Progress climbs at a fixed 0.9 per second of unscaled time, so every load takes
            // about one second. Unity's progress follows the actual loading work instead.
            progress = Math.Min(0.9f, progress + 0.9f * Time.unscaledDeltaTime);
            if (progress >= 0.9f && allowSceneActivation && !m_Activated)
            {
                m_Activated = true;
                m_Activate();
                progress = 1f;
                isDone = true;
            }
            return isDone;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal sealed class Data
        {
            public string Name;
            public int BuildIndex;
            public bool Loaded;
        }
        readonly Data m_Data;
        internal Scene(Data data) { m_Data = data; }

        internal static readonly Scene Prefabs = new Scene(new Data { Name = "(prefabs)", BuildIndex = -1 });
        internal bool IsPrefabScene { get { return m_Data == Prefabs.m_Data; } }
        public string name { get { return m_Data?.Name; } }
        public int buildIndex { get { return m_Data?.BuildIndex ?? -1; } }
        public bool isLoaded { get { return m_Data != null && m_Data.Loaded; } }
        public bool IsValid() { return m_Data != null; }
        internal void SetLoaded(bool value) { m_Data.Loaded = value; }
        public GameObject[] GetRootGameObjects()
        {
            Data data = m_Data;
            return Engine.LiveObjects().Where(g => g.transform.parent == null && g.m_Scene.m_Data == data).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_Data?.GetHashCode() ?? 0; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();
        static readonly List<AsyncOperation> s_Loading = new List<AsyncOperation>();
        static readonly List<string> s_Pending = new List<string>();
        static Scene s_Active;
        internal static readonly Scene DontDestroyScene = new Scene(new Scene.Data { Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true });

        /// <summary>The host registers each scene's builder, in build order.</summary>
        public static void Register(string name, Action build)
        {
            s_Builders.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static void Reset()
        {
            s_Builders.Clear();
            s_Loading.Clear();
            s_Pending.Clear();
            s_Active = default(Scene);
        }

        /// <summary>
        /// This is at most one here, since only one scene is ever loaded. Unity counts every loaded
        /// scene, additive ones included.
        /// </summary>
        public static int sceneCount { get { return s_Active.IsValid() ? 1 : 0; } }
        /// <summary>
        /// The index is ignored and the active scene is returned, whereas Unity throws for an index
        /// outside sceneCount.
        /// </summary>
        public static Scene GetSceneAt(int index) { return s_Active; }
        public static Scene GetActiveScene() { return s_Active; }
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(int index) { LoadScene(s_Builders[index].Key); }
        public static void LoadScene(string name)
        {
            Find(name);
            if (Engine.InFrame) s_Pending.Add(name);
            else Load(name);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            Find(name);
            var op = new AsyncOperation();
            op.m_Activate = () => Load(name);
            s_Loading.Add(op);
            return op;
        }

        static int Find(string name)
        {
            int index = s_Builders.FindIndex(p => p.Key == name);
            if (index < 0)
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return index;
        }

        /// <summary>Loads queued during a frame happen at its end, as in Unity.</summary>
        internal static void ProcessPending()
        {
            foreach (AsyncOperation op in s_Loading.ToArray())
                if (op.Tick()) s_Loading.Remove(op);
            foreach (string name in s_Pending.ToArray())
            {
                s_Pending.Remove(name);
                Load(name);
            }
        }

        static void Load(string name)
        {
            int index = Find(name);
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.transform.parent == null && g.m_Scene == s_Active).ToArray())
                Object.DestroyImmediate(go);
            if (s_Active.IsValid()) s_Active.SetLoaded(false);
            s_Active = new Scene(new Scene.Data { Name = name, BuildIndex = index, Loaded = true });
            Engine.Print("[scene] " + name);
            Time.LevelLoaded();
            Engine.Build(s_Active, s_Builders[index].Value);
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
        }
    }
}
