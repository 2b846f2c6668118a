namespace Game.GUI
{
	using Game.Localization;
	using Game.Settings;
	using ch.sycoforge.Decal;
	using UnityEngine;
	using UnityEngine.UI;

    /// <summary>
    /// Timed message: fades in, starts fading out m_TextFadeTime before the end, then hides.
    /// </summary>
    public class HUDMessageControl : GUIBehaviour
    {
        public void Show(MessageSettings message)
        {
            Show();
            // Null still shows the control but sets no text or timer.
            if (message == null) return;
            ResetControl();
            gameObject.SetActive(true);
            m_HideTime = message.DisplayTime + Time.timeSinceLevelLoad;
            // For example, a 5 s display time at 20 s gives an end at 25 and fade-out start 24.5 with
            // the 0.5 s fade.
            m_FadeOutTime = m_HideTime - m_TextFadeTime;
            m_Text.text = LocalizationManager.Instance.GetText(message.TextID);
            m_Text.CrossFadeAlpha(1f, m_TextFadeTime, false);
        }

        public void Show(string message, float duration = 5.0f)
        {
            Show();
            if (message.IsNullOrEmpty()) return;
            ResetControl();
            gameObject.SetActive(true);
            m_HideTime = duration + Time.timeSinceLevelLoad;
            m_FadeOutTime = m_HideTime - m_TextFadeTime;
            m_Text.text = message;
            m_Text.CrossFadeAlpha(1f, m_TextFadeTime, false);
        }
		
        protected override void OnInitialize()
        {
            base.OnInitialize();
            m_Text = GetComponentInChildren<Text>();
            SetActive(false);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // A hide time of 0 or less means no message is running.
            if (m_HideTime <= 0) return;
            if (m_isFadingOut == false)
            {
                if (m_FadeOutTime < Time.timeSinceLevelLoad)
                {
                    m_Text.CrossFadeAlpha(0f, m_TextFadeTime, false);
                    m_isFadingOut = true;
                }
            }

            // Hide does not clear m_HideTime, so OnUpdate keeps calling Hide each frame until
            // the next Show, if updates keep running.
            if (m_HideTime > Time.timeSinceLevelLoad) return;
            Hide();
        }

        private void ResetControl()
        {
            m_Text.text = string.Empty;
            m_isFadingOut = false;
            m_Text.CrossFadeAlpha(0f, 0f, false);
        }

        [SerializeField]
        private float m_TextFadeTime = 0.5f;
		private Text m_Text;
		private float m_HideTime;
        private float m_FadeOutTime;
        private bool m_isFadingOut;
    }
}
