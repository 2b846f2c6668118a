// Stand-in for the Unity engine: the object model (Object, Component, Behaviour, MonoBehaviour,
// GameObject, ScriptableObject). Not Unity's code: written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextID;
        readonly int m_InstanceID = ++s_NextID;
        string m_Name;
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public int GetInstanceID() { return m_InstanceID; }
        public override string ToString() { return name; }
        public override int GetHashCode() { return m_InstanceID; }
        public override bool Equals(object other) { return other is Object o && this == o; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float delay)
        {
            if (!IsNull(obj))
                Engine.ScheduleDestroy(obj, delay);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        internal virtual void OnDestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub moves whichever root the object sits under, whereas Unity applies
            // DontDestroyOnLoad only to root GameObjects or components on them and logs a warning
            // for anything else.
            if (go != null)
                go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, position, rotation); }
        public static Object Instantiate(Object original) { return Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, position, rotation); }

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // In this stub, objects that are neither GameObjects, components nor ScriptableObjects
            // come back as the same instance, whereas Unity's Instantiate returns a new copy.
            // ScriptableObjects get a shallow MemberwiseClone here rather than Unity's copy of
            // their serialized data.
            if (source == null)
                return original is ScriptableObject ? (Object)original.MemberwiseClone() : original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = source.CloneTree(map, null);
            foreach (var pair in map.ToList())
                if (pair.Value is Component c)
                    ObjectCloner.Remap(c, map);
            copy.name = source.name + "(Clone)";
            if (parent != null)
                copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            copy.MoveToScene(parent != null ? parent.gameObject.scene : SceneManagement.SceneManager.GetActiveScene());
            copy.Activate();
            return original is Component ? (Object)map[original] : copy;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.activeInHierarchy)
                    result.AddRange(go.GetComponents(type).Cast<Object>());
            return result.ToArray();
        }
    }

    /// <summary>Copies the serialized state of a component and points references inside the cloned hierarchy at the clones.</summary>
    static class ObjectCloner
    {
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        public static void Remap(Component c, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (f.FieldType.IsSubclassOf(typeof(Delegate)) || f.Name == "<gameObject>k__BackingField")
                    continue;
                f.SetValue(c, RemapValue(f.GetValue(c), map, f.FieldType));
            }
        }

        static object RemapValue(object value, Dictionary<object, object> map, Type declared)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            Type type = value.GetType();
            if (value is Object || type.IsPrimitive || type.IsEnum || value is string || value is Delegate)
                return value;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(RemapValue(copy.GetValue(i), map, type.GetElementType()), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    copy.Add(RemapValue(item, map, type.GetGenericArguments()[0]));
                return copy;
            }
            string ns = type.Namespace ?? "";
            if (type.IsDefined(typeof(SerializableAttribute), false) && !ns.StartsWith("System") && !ns.StartsWith("UnityEngine"))
            {
                object copy = type.IsValueType ? value : CloneShallow(value);
                foreach (FieldInfo f in Fields(type))
                    f.SetValue(copy, RemapValue(f.GetValue(copy), map, f.FieldType));
                return copy;
            }
            return value;
        }

        static object CloneShallow(object value)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return gameObject.GetComponentsInParent<T>(); }

        internal override void OnDestroyNow()
        {
            base.OnDestroyNow();
            gameObject.m_Components.Remove(this);
        }

        // Hooks for the engine's own components (physics, navigation, animation, audio, UI).
        internal virtual void EngineUpdate(float deltaTime) { }
        internal virtual bool IsEngineActive { get { return gameObject.activeInHierarchy; } }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool m_Awoken, m_EnabledCalled, m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (value) gameObject.Activate();
                else if (m_EnabledCalled)
                {
                    m_EnabledCalled = false;
                    Engine.Send(this, "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
        internal override bool IsEngineActive { get { return isActiveAndEnabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
                throw new InvalidOperationException("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return Engine.StartCoroutine(this, routine);
        }
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.FindMessage(GetType(), methodName).Invoke(this, null));
        }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.Root == routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
        public void Invoke(string methodName, float time)
        {
            // The call runs as a coroutine in this stub, so StopAllCoroutines cancels it, whereas
            // in Unity, Invoke is separate from coroutines and is cancelled with CancelInvoke.
            StartCoroutine(InvokeLater(methodName, time));
        }
        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This stub only constructs the instance, whereas Unity's CreateInstance also calls Awake
        /// and OnEnable on the new ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal SceneManagement.Scene m_Scene;
        bool m_ActiveSelf = true;

        public Transform transform { get; }
        /// <summary>
        /// This stub accepts any string, whereas Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// This stub accepts any integer, whereas Unity reports an error for a layer outside 0 to
        /// 31.
        /// </summary>
        public int layer { get; set; }
        public SceneManagement.Scene scene { get { return transform.root.gameObject.m_Scene; } }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AttachComponent(typeof(Transform));
            m_Scene = Engine.IsBuilding ? Engine.DefaultSceneForNewObjects : SceneManagement.SceneManager.GetActiveScene();
            Engine.Register(this);
            foreach (Type t in components)
                AddComponent(t);
        }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return !m_Destroyed && m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            if (!value)
            {
                bool was = activeInHierarchy;
                if (was) Deactivate();
                m_ActiveSelf = false;
            }
            else
            {
                m_ActiveSelf = true;
                Activate();
            }
        }

        /// <summary>Awake and OnEnable for what has just become active, unless a scene is being built.</summary>
        internal void Activate()
        {
            if (!activeInHierarchy || Engine.IsBuilding || m_Scene.IsPrefabScene) return;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is Behaviour b) || b.m_Destroyed) continue;
                if (!b.m_Awoken)
                {
                    b.m_Awoken = true;
                    Engine.Send(b, "Awake");
                }
                if (b.enabled && !b.m_EnabledCalled && activeInHierarchy)
                {
                    b.m_EnabledCalled = true;
                    Engine.Send(b, "OnEnable");
                }
            }
            foreach (Transform child in transform.Children.ToArray())
                child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (Transform child in transform.Children.ToArray())
                if (child.gameObject.m_ActiveSelf) child.gameObject.Deactivate();
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) Engine.StopCoroutines(mb, r => true);
                if (c is Behaviour b && b.m_EnabledCalled)
                {
                    b.m_EnabledCalled = false;
                    Engine.Send(b, "OnDisable");
                }
            }
        }

        internal void MoveToScene(SceneManagement.Scene scene)
        {
            m_Scene = scene;
        }

        Component AttachComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            m_Components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && t.IsSubclassOf(typeof(Component)) && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            Component c = AttachComponent(type);
            Activate();
            return c;
        }

        public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return GetComponents(type).FirstOrDefault(); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type)
        {
            return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            CollectChildren(type, includeInactive, result);
            return result.ToArray();
        }
        void CollectChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(GetComponents(type));
            foreach (Transform child in transform.Children)
                child.gameObject.CollectChildren(type, includeInactive, result);
        }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    result.AddRange(t.gameObject.GetComponents<T>());
            return result.ToArray();
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public static GameObject Find(string name)
        {
            return Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// An undefined tag just yields an empty array in this stub, whereas Unity throws a
        /// UnityException for a tag not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb) Engine.Send(mb, methodName, value);
        }

        internal GameObject CloneTree(Dictionary<object, object> map, Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, m_ActiveSelf = m_ActiveSelf };
            Engine.Unregister(copy);
            copy.m_Scene = SceneManagement.Scene.Prefabs;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyLocalFrom(transform);
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Component c in m_Components)
            {
                if (c is Transform) continue;
                Component cc = copy.AttachComponent(c.GetType());
                map[c] = cc;
                // This stub copies every instance field, private and non-serialized ones included,
                // whereas Unity's Instantiate copies only serialized fields and leaves the rest at
                // their defaults.
                foreach (FieldInfo f in ObjectCloner.Fields(c.GetType()))
                    if (f.Name != "<gameObject>k__BackingField")
                        f.SetValue(cc, f.GetValue(c));
                if (c is Behaviour b)
                {
                    var cb = (Behaviour)cc;
                    cb.m_Awoken = cb.m_EnabledCalled = cb.m_Started = false;
                }
            }
            foreach (Transform child in transform.Children)
                child.gameObject.CloneTree(map, copy.transform);
            Engine.Register(copy);
            return copy;
        }

        internal override void OnDestroyNow()
        {
            foreach (Transform child in transform.Children.ToArray())
                child.gameObject.OnDestroyNow();
            if (activeInHierarchy) Deactivate();
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken) Engine.Send(mb, "OnDestroy");
                c.m_Destroyed = true;
            }
            if (transform.parent != null) transform.parent.Children.Remove(transform);
            Engine.Unregister(this);
            base.OnDestroyNow();
        }
    }
}
