// Stand-in for the Unity engine: UnityEvent and UnityAction (UnityEngine.Events). Not Unity's
// code: written from the game's calls. Listeners set as a scene file would (persistent) survive
// RemoveAllListeners, like Unity's; listeners on a destroyed object are skipped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_Persistent = new List<Delegate>();
        readonly List<Delegate> m_Runtime = new List<Delegate>();

        internal void Add(Delegate call, bool persistent) { (persistent ? m_Persistent : m_Runtime).Add(call); }
        internal void Remove(Delegate call) { m_Runtime.RemoveAll(d => d.Equals(call)); }
        public void RemoveAllListeners() { m_Runtime.Clear(); }

        internal IEnumerable<T> Calls<T>() where T : Delegate
        {
            return m_Persistent.Concat(m_Runtime).ToArray().Cast<T>().Where(d => !(d.Target is Object o) || o != null);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call, false); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        /// <summary>Host side: a listener as the scene file sets it.</summary>
        public void AddPersistentListener(UnityAction call) { Add(call, true); }
        public void Invoke()
        {
            foreach (UnityAction call in Calls<UnityAction>()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call, false); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        /// <summary>Host side: a listener as the scene file sets it.</summary>
        public void AddPersistentListener(UnityAction<T0> call) { Add(call, true); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls<UnityAction<T0>>()) call(arg0);
        }
    }
}
