// Stand-in for the Unity engine: the UI (CanvasGroup, CanvasRenderer, RectTransform and
// UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Toggle, ToggleGroup, Slider, Dropdown). Not Unity's
// code: written from the game's calls. Widgets keep their state and raise their events; nothing
// is drawn. What is seen of a graphic: color.a * canvasRenderer.GetAlpha() * the parents'
// CanvasGroup alphas.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }

    /// <summary>The drawn colour of a graphic, which the cross-fades tween.</summary>
    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        public Color GetColor() { return m_Color; }
        public void SetColor(Color color) { m_Color = color; }
        public float GetAlpha() { return m_Color.a; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
    }

    /// <summary>A UI object's rectangle. Here it sits beside the object's Transform instead of replacing it.</summary>
    public sealed class RectTransform : Component
    {
        public Vector2 sizeDelta { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        Coroutine m_Tween;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            CanvasRenderer renderer = canvasRenderer;
            if (renderer == null || (!useRGB && !useAlpha)) return;
            Color from = renderer.GetColor();
            if (m_Tween != null) StopCoroutine(m_Tween);
            m_Tween = null;
            if (from.Equals(targetColor)) return;
            if (!useRGB) targetColor = new Color(from.r, from.g, from.b, targetColor.a);
            else if (!useAlpha) targetColor.a = from.a;
            if (!gameObject.activeInHierarchy) renderer.SetColor(targetColor);
            else m_Tween = StartCoroutine(Tween(renderer, from, targetColor, duration, ignoreTimeScale));
        }

        static IEnumerator Tween(CanvasRenderer renderer, Color from, Color to, float duration, bool ignoreTimeScale)
        {
            for (float elapsed = 0f; elapsed < duration; )
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                renderer.SetColor(Color.Lerp(from, to, elapsed / duration));
                yield return null;
            }
            renderer.SetColor(to);
        }
    }

    public class Text : Graphic
    {
        string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    /// <summary>Selection states are not drawn, so OnSelect and OnDeselect change nothing visible.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        bool m_Interactable = true;

        public Graphic targetGraphic { get; set; }
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }
        /// <summary>
        /// This reads only the control's own flag. Unity also returns false when a parent
        /// CanvasGroup has interactable turned off.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }

        /// <summary>A press selects the control.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        void Press()
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
        /// <summary>
        /// The event data is ignored, so any button clicks. Unity's Button reacts only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public ToggleGroup group { get; set; }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && group != null && group.isActiveAndEnabled)
                    foreach (Toggle t in Object.FindObjectsOfType<Toggle>()) if (t != this && t.group == group) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// An on toggle in a group can be switched off here. In Unity, a ToggleGroup with
        /// allowSwitchOff false, its default, keeps the last toggle on.
        /// </summary>
        void InternalToggle()
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
        /// <summary>
        /// As with Button, the event data is ignored and any button toggles. Unity's Toggle reacts
        /// only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    /// <summary>Toggles of one group: turning one on turns the others off.</summary>
    public class ToggleGroup : UIBehaviour { }

    public class Slider : Selectable
    {
        float m_MinValue, m_MaxValue = 1f, m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
        public virtual float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        readonly List<OptionData> m_Options = new List<OptionData>();
        int m_Value;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public List<OptionData> options { get { return m_Options; } }
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }
        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); }
    }
}
