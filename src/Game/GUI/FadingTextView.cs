/*
 * Fading view that shows a text label, plays a sound when opened and can close itself after a set
 * time. Opening sets a close deadline on the level clock, and each update compares the clock with
 * it, starting a fade-out close once the deadline passes. While the background fades, the text's
 * alpha follows the same value through OnAlphaChanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI
{
    public class FadingTextView : FadingView
    {
        [SerializeField]
        private float m_AutoCloseAfter = 5f;
        [SerializeField]
        private AudioClip m_OpenSound = null;
        private Text m_Text = null;
        private float m_CloseTime = 0f;

        # region protected methods

        /// <summary>
        /// The default returns the label's current text, so the assignment in OnOpen leaves it
        /// unchanged. Overrides can supply new text on each open.
        /// </summary>
        protected virtual string GetText()
        {
            return m_Text.text;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_Text = GetComponentInChildren<Text>(true);
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            if (m_AutoCloseAfter > 0f)
            {
                // Example: a view opened 12 s after level load with m_AutoCloseAfter 5 gets a
                // close time of 17 s. With 0 or less the field keeps its previous value, which
                // starts at 0 and disables auto close.
                m_CloseTime = Time.timeSinceLevelLoad + m_AutoCloseAfter;                
            }

            m_Text.text = GetText();

            AudioPlayOneShot(m_OpenSound);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // If the view is closing - do nothing
            if (IsFadeOutClosing)
            {
                // Without this check, each frame past the deadline would call Close(true) again.
                // That would restart the fade-out from zero, so it would never complete.
                return;
            }

            // Auto close is disabled
            if (m_CloseTime <= 0)
            {
                return;
            }

            // If the close time is not reached yet - do nothing
            if (m_CloseTime > Time.timeSinceLevelLoad)
            {
                return;
            }

            // Close automatically
            Close(true);
        }

        protected override void OnAlphaChanged(float alpha)
        {
            base.OnAlphaChanged(alpha);

            Color color = m_Text.color;
            color.a = alpha;
            m_Text.color = color;
        }
        #endregion
    }
}
