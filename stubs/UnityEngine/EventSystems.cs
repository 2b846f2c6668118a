// Stand-in for the Unity engine: the event system (UnityEngine.EventSystems): the current
// EventSystem and its selection, event data, the pointer and submit handlers, ExecuteEvents.
// Not Unity's code: written from the game's calls. There is no input module: the host sends
// pointer and submit events with ExecuteEvents.Execute.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
        internal readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Enabled = new List<EventSystem>();
        GameObject m_CurrentSelected;
        bool m_Selecting;

        /// <summary>The first enabled EventSystem, as in Unity.</summary>
        public static EventSystem current { get { return s_Enabled.Count > 0 ? s_Enabled[0] : null; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_Selecting; } }

        void OnEnable() { s_Enabled.Add(this); }
        void OnDisable() { s_Enabled.Remove(this); }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_Selecting)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected) return;
            m_Selecting = true;
            try
            {
                // Deselect and select reach only Selectable components, even disabled ones. Unity
                // instead sends them through ExecuteEvents to every active, enabled handler on the
                // object, whatever its type.
                if (m_CurrentSelected != null)
                    foreach (UI.Selectable s in m_CurrentSelected.GetComponents<UI.Selectable>()) s.OnDeselect(pointer);
                m_CurrentSelected = selected;
                if (selected != null)
                    foreach (UI.Selectable s in selected.GetComponents<UI.Selectable>()) s.OnSelect(pointer);
            }
            finally { m_Selecting = false; }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static readonly EventFunction<ISubmitHandler> submitHandler = (h, e) => h.OnSubmit(e);

        /// <summary>Calls the handler on each active, enabled component of target that has it; an exception is logged, as in Unity.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = new List<T>();
            foreach (T h in target.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled) handlers.Add(h);
            foreach (T h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message); }
            }
            return handlers.Count > 0;
        }
    }
}
