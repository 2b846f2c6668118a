// Stand-in for the Unity engine: attributes, Debug, Input (fed by the host), Application,
// Cursor, PlayerPrefs (kept in a file), Resources (JSON under the game's Resources folder),
// Gizmos (editor only: nothing is drawn), Camera and the Android bridge. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : PropertyAttribute { }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class DisallowMultipleComponent : Attribute { }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1;
        public RequireComponent(Type type) { m_Type0 = type; }
        public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("[log] " + message); }
        /// <summary>
        /// The context object is ignored here. Unity uses it to ping that object in the editor when
        /// the message is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Engine.Print("[warning] " + message); }
        public static void LogError(object message) { Engine.Print("[error] " + message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        /// <summary>
        /// Nothing is drawn in this stub, whereas Unity draws the ray as a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        /// <summary>
        /// This stub only prints a marker, whereas Unity pauses the editor when one is running.
        /// </summary>
        public static void Break() { Engine.Print("[break]"); }
    }

    public enum KeyCode { None = 0, Space = 32, A = 97, D = 100, E = 101, S = 115, W = 119, Escape = 27, Return = 13 }

    /// <summary>Input as the host sets it: buttons and keys go down for one frame, axes stay until changed.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_Held = new HashSet<string>(), s_Down = new HashSet<string>(), s_Up = new HashSet<string>();

        public static void SetAxis(string name, float value) { s_Axes[name] = value; }
        public static void SetButton(string name, bool held)
        {
            if (held && s_Held.Add(name)) s_Down.Add(name);
            if (!held && s_Held.Remove(name)) s_Up.Add(name);
        }
        /// <summary>Called by the host after each frame: downs and ups last one frame.</summary>
        public static void EndFrame() { s_Down.Clear(); s_Up.Clear(); }
        internal static void Clear() { EndFrame(); s_Held.Clear(); s_Axes.Clear(); }

        /// <summary>
        /// An axis the host never set reads 0 here, whereas Unity throws an ArgumentException for
        /// an axis that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float v) ? v : 0f; }
        /// <summary>
        /// This gives the same value as GetAxis here, since neither applies smoothing. In Unity
        /// only GetAxisRaw skips the smoothing.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetButton(string buttonName) { return s_Held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return s_Down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return s_Up.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return GetButton(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return GetButtonDown(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return GetButtonUp(key.ToString()); }
        public static bool GetMouseButton(int button) { return GetButton("mouse" + button); }
        public static Vector3 mousePosition { get; set; }
    }

    public enum SystemLanguage { English = 10, Unknown = 42 }
    public enum RuntimePlatform { LinuxPlayer = 13 }

    public static class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string identifier = "com.studio.house";
        /// <summary>
        /// This always reports LinuxPlayer, whatever machine runs the host, unlike Unity, which
        /// reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>Set by the host: what Quit does after it is printed.</summary>
        public static Action QuitHandler = () => { };
        /// <summary>
        /// This stub only prints the address, whereas Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("[url] " + url); }
        public static void Quit() { Engine.Print("[quit]"); QuitHandler(); }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string s_Path = Path.Combine(Path.GetTempPath(), "playerprefs.json");

        /// <summary>Where the prefs are kept; the host and the tests set it.</summary>
        public static string FilePath
        {
            get { return s_Path; }
            set { s_Path = value; s_Values = null; }
        }
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = File.Exists(s_Path) && new FileInfo(s_Path).Length > 0
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(s_Path))
                        : new Dictionary<string, JsonElement>();
                return s_Values;
            }
        }
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Each set writes the whole file at once here. Unity keeps changes in memory until
            // Save or a normal quit.
            File.WriteAllText(s_Path, JsonSerializer.Serialize(Values));
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out JsonElement e) ? (int)e.GetDouble() : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Values.TryGetValue(key, out JsonElement e) ? (float)e.GetDouble() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out JsonElement e) ? e.ToString() : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); File.WriteAllText(s_Path, JsonSerializer.Serialize(Values)); }
        /// <summary>
        /// This does nothing, since every Set and DeleteKey has already written the file. In Unity,
        /// Save is what writes pending changes to disk.
        /// </summary>
        public static void Save() { }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>The folder the game's Resources are read from (Resources beside the game assembly).</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Reads Resources/path (.json or .txt): a TextAsset gets the text, any other asset its fields from JSON.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = new[] { ".json", ".txt", "" }.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            if (file == null) return null;
            string text = File.ReadAllText(file);
            if (typeof(T) == typeof(TextAsset))
                return (T)(Object)new TextAsset { text = text, name = Path.GetFileNameWithoutExtension(path) };
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileNameWithoutExtension(path);
            JsonFields.Fill(asset, JsonDocument.Parse(text).RootElement);
            return asset;
        }
    }

    /// <summary>Fills serialized fields (public or [SerializeField]) from JSON, the way Unity fills an asset.</summary>
    static class JsonFields
    {
        public static void Fill(object target, JsonElement json)
        {
            foreach (FieldInfo f in ObjectCloner.Fields(target.GetType()))
                if (json.TryGetProperty(f.Name, out JsonElement value))
                    f.SetValue(target, Read(f.FieldType, value));
        }

        static object Read(Type type, JsonElement json)
        {
            if (type.IsEnum) return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt32());
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), json.GetArrayLength());
                int i = 0;
                foreach (JsonElement e in json.EnumerateArray()) array.SetValue(Read(type.GetElementType(), e), i++);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (JsonElement e in json.EnumerateArray()) list.Add(Read(type.GetGenericArguments()[0], e));
                return list;
            }
            if (type.IsPrimitive || type == typeof(string)) return json.Deserialize(type);
            object obj = Activator.CreateInstance(type, true);
            Fill(obj, json);
            return obj;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
    }

    /// <summary>The Android activity's Java side: each call is printed and answers nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
        public void Call(string methodName, params object[] args)
        {
            Engine.Print("[android] " + m_ClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public T GetStatic<T>(string fieldName)
        {
            Engine.Print("[android] " + m_ClassName + "." + fieldName);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_ClassName + "." + fieldName) : default(T);
        }
        /// <summary>
        /// This releases nothing here, whereas in Unity Dispose frees the reference to the Java
        /// object.
        /// </summary>
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            // A failed check always throws a plain Exception here. Unity's Assert methods are
            // compiled only into builds with UNITY_ASSERTIONS defined and report failure as an
            // AssertionException.
            if (!condition) throw new Exception("Assertion failed: " + message);
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
