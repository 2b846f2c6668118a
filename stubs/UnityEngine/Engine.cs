// Stand-in for the Unity engine: the frame loop (Awake/OnEnable/Start/FixedUpdate/Update/
// coroutines/LateUpdate/deferred Destroy), message dispatch by name, Time and the yield
// instructions. The host program drives it through Engine. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's handle on the frame loop.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static int s_Building;
        internal static bool InFrame;
        internal static SceneManagement.Scene DefaultSceneForNewObjects;

        /// <summary>Where the game's output goes (audio plays, URLs, logs); the host prints it.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static event Action BeforeFixedStep;
        internal static void Print(string line) { Output(line); }
        internal static void LogException(Exception e)
        {
            Print("[error] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        internal static bool IsBuilding { get { return s_Building > 0; } }

        /// <summary>Builds objects as a scene file would: Awake/OnEnable run only after <paramref name="build"/> returns.</summary>
        public static void Build(SceneManagement.Scene scene, Action build)
        {
            SceneManagement.Scene previous = DefaultSceneForNewObjects;
            DefaultSceneForNewObjects = scene;
            s_Building++;
            try { build(); }
            finally
            {
                s_Building--;
                DefaultSceneForNewObjects = previous;
            }
            if (!scene.IsPrefabScene)
                foreach (GameObject go in s_Objects.ToArray())
                    if (go.m_Scene == scene && go.transform.parent == null) go.Activate();
        }

        /// <summary>Builds a prefab: an object outside every scene, never updated or found, only cloned.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            GameObject result = null;
            Build(SceneManagement.Scene.Prefabs, () => result = build());
            return result;
        }

        /// <summary>Destroys every object and clears time, input and scenes: a fresh start for the host.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            Time.Reset();
            Input.Clear();
            SceneManagement.SceneManager.Reset();
        }

        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static void Unregister(GameObject go) { s_Objects.Remove(go); }
        internal static IEnumerable<GameObject> LiveObjects()
        {
            return s_Objects.Where(g => !g.m_Destroyed && g.scene.isLoaded).ToArray();
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (s_Messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return s_Messages[(type, name)] = m;
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            MethodInfo m = FindMessage(target.GetType(), message);
            if (m == null) return;
            int n = m.GetParameters().Length;
            object result;
            try { result = m.Invoke(target, args.Take(n).Concat(Enumerable.Repeat<object>(null, Math.Max(0, n - args.Length))).ToArray()); }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                LogException(e.InnerException);
                return;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb)
                mb.StartCoroutine(routine);
        }

        /// <summary>Sends a message to every active, enabled behaviour of a game object.</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.GetComponents<Behaviour>())
                if (((Behaviour)c).isActiveAndEnabled) Send(c, message, args);
        }

        static IEnumerable<Behaviour> ActiveBehaviours()
        {
            foreach (GameObject go in LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components.ToArray())
                        if (c is Behaviour b && !b.m_Destroyed && b.enabled && go.activeInHierarchy)
                            yield return b;
        }

        static void RunStarts()
        {
            foreach (Behaviour b in ActiveBehaviours().ToArray())
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
        }

        static void SendAll(string message)
        {
            foreach (Behaviour b in ActiveBehaviours().ToArray())
                if (b.m_Started && b.isActiveAndEnabled) Send(b, message);
        }

        /// <summary>Runs one frame of <see cref="FrameTime"/> seconds.</summary>
        public static void Step()
        {
            InFrame = true;
            try
            {
                Time.Advance(FrameTime);
                RunStarts();
                Time.s_FixedAccumulator += Time.deltaTime;
                while (Time.s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
                {
                    Time.s_FixedAccumulator -= Time.fixedDeltaTime;
                    BeforeFixedStep?.Invoke();
                    SendAll("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    RunCoroutines(y => y is WaitForFixedUpdate);
                }
                foreach (GameObject go in LiveObjects())
                    foreach (Component c in go.m_Components.ToArray())
                        if (!(c is MonoBehaviour) && !c.m_Destroyed && c.IsEngineActive) c.EngineUpdate(Time.deltaTime);
                SendAll("Update");
                RunCoroutines(y => !(y is WaitForFixedUpdate) && !(y is WaitForEndOfFrame));
                RunStarts();
                SendAll("LateUpdate");
                RunCoroutines(y => y is WaitForEndOfFrame);
                RunDestroys();
            }
            finally { InFrame = false; }
            SceneManagement.SceneManager.ProcessPending();
        }

        // Coroutines -------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            c.MoveNext();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_Coroutines.Where(c => c.Owner == owner && which(c)).ToArray())
                c.Finish();
        }

        static void RunCoroutines(Func<object, bool> phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.Done && phase(c.Current) && c.IsReady())
                    c.MoveNext();
            s_Coroutines.RemoveAll(c => c.Done);
        }

        // Destroy ----------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            if (!InFrame && delay <= 0) RunDestroys();
        }

        static void RunDestroys()
        {
            foreach (var pair in s_PendingDestroy.ToArray())
                if (pair.Value <= Time.time + 1e-6f)
                {
                    s_PendingDestroy.Remove(pair);
                    if (pair.Key) DestroyNow(pair.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is Behaviour b && b.gameObject != null)
            {
                if (b is MonoBehaviour mb) StopCoroutines(mb, c => true);
                if (b.m_EnabledCalled) Send(b, "OnDisable");
                if (b.m_Awoken) Send(b, "OnDestroy");
            }
            obj.OnDestroyNow();
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        float m_WaitUntil;
        internal MonoBehaviour Owner { get; }
        internal IEnumerator Root { get; }
        internal object Current { get; private set; }
        internal bool Done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            m_Stack.Push(routine);
        }

        internal void Finish() { Done = true; m_Stack.Clear(); }

        internal bool IsReady()
        {
            switch (Current)
            {
                case WaitForSeconds _: return Time.time >= m_WaitUntil - 1e-5f;
                case Coroutine other: return other.Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                default: return true;
            }
        }

        internal void MoveNext()
        {
            while (!Done)
            {
                if (!Owner || m_Stack.Count == 0) { Finish(); return; }
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    Finish();
                    return;
                }
                if (!more)
                {
                    if (Done) return;
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) Finish();
                    continue;
                }
                Current = top.Current;
                if (Current is CustomYieldInstruction c)
                {
                    if (c.keepWaiting) return;
                    continue;
                }
                if (Current is IEnumerator nested) { m_Stack.Push(nested); continue; }
                if (Current is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_End;
        public WaitForSecondsRealtime(float seconds) { m_End = Time.unscaledTime + seconds; }
        public override bool keepWaiting { get { return Time.unscaledTime < m_End - 1e-5f; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Steps with the simulated frame clock, so it holds still within a frame and equals
        /// unscaledTime; in Unity it reads the real clock and moves on even mid-frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        /// <summary>
        /// Defaults to one frame (1/30 s) here, where Unity's default fixed timestep is 0.02 s.
        /// With timeScale 1, each Step adds 1/30 to the accumulator, so the loop in Step usually
        /// runs exactly one fixed step per frame. The 1e-6 tolerance there absorbs float rounding,
        /// so a step is not skipped when the accumulator falls just short.
        /// </summary>
        public static float fixedDeltaTime = Engine.FrameTime;
        public static int frameCount { get; private set; }
        internal static float s_FixedAccumulator, s_LevelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void LevelLoaded() { s_LevelLoadTime = time; }
        internal static void Reset()
        {
            timeScale = 1f;
            frameCount = 0;
            deltaTime = unscaledDeltaTime = time = unscaledTime = s_FixedAccumulator = s_LevelLoadTime = 0f;
        }
    }
}
