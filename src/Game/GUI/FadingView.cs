/*
 * Fades a background Image between two serialized colours as a view opens and closes, and reports
 * each frame's alpha to subclasses through OnAlphaChanged. Opening sets the start colour and
 * begins a fade-in. Close(true) marks the view as closing and begins a fade-out, and the base
 * Close runs only when the fade-out reaches the start colour. Both fades advance in OnUpdate by
 * lerping with a fraction that grows each frame by deltaTime divided by the duration, and a
 * fade-in with zero or negative duration ends at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI
{
    public abstract class FadingView : View
    {
        [SerializeField]
        private float m_FadeInDuration = 0.25f;
        [SerializeField]
        private float m_FadeOutDuration = 1f;

        [Header("Fading View")]
        [SerializeField]
        private Image m_Background = null;
        [SerializeField]
        private Color m_FromColor;
        [SerializeField]
        private Color m_ToColor;

        private float m_CurrentTime = 0f;
        private bool m_IsFadingIn = false;
        private bool m_IsFadingOut = false;

        /// <summary>
        /// True from Close(true) until the next open. UpdateFadeOut reads it to finish with the
        /// base Close, and subclasses read it to avoid restarting the fade.
        /// </summary>
        protected bool IsFadeOutClosing { get; private set; }
        protected float FadeInDuration { get { return m_FadeInDuration; } }
        protected float FadeOutDuration { get { return m_FadeOutDuration; } }

        #region public methods
        /// <summary>
        /// Without fadeOut the base Close runs immediately. With it, closing waits until
        /// UpdateFadeOut sees the background reach m_FromColor.
        /// </summary>
        public void Close(bool fadeOut)
        {
            if (!fadeOut)
            {
                Close();
                return;
            }

            IsFadeOutClosing = true;
            FadeOut();
        }
        #endregion

        # region protected methods

        protected virtual void OnAlphaChanged(float alpha)
        {
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            IsFadeOutClosing = false;

            // Clears the tint left by an earlier fade-out's cross-fade.
            m_Background.CrossFadeColor(Color.white, 0f, true, true);

            // With zero duration the background starts at the end colour, so no frame shows the
            // start colour.
            if (m_FadeInDuration <= 0)
            {
                m_Background.color = m_ToColor;
            }
            else
            {
                m_Background.color = m_FromColor;
            }
            FadeIn();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate ();
            
			if (m_IsFadingIn)
            {
                UpdateFadeIn();
            }

            if (m_IsFadingOut)
            {
                UpdateFadeOut();
            }
        }
        
        #endregion

        # region private methods

        /// <summary>
        /// Resets the fraction. For a zero or negative duration it applies the final colour and
        /// alpha at once and never enters the per-frame fade.
        /// </summary>
        private void FadeIn ()
        {
            m_CurrentTime = 0f;
            m_IsFadingIn = true;

            if (m_FadeInDuration <= 0)
            {
                m_Background.color = m_ToColor;
                OnAlphaChanged(m_Background.color.a);
                m_IsFadingIn = false;
            }
        }

        private void FadeOut ()
        {
            m_CurrentTime = 0f;
            m_IsFadingOut = true;

            // A graphic cross-fade toward the start colour is also started, on top of the manual
            // lerp.
            m_Background.CrossFadeColor(m_FromColor, m_FadeOutDuration, true, true);

            // With zero duration the colour is set straight to the start colour. UpdateFadeOut
            // still runs, and its step of 10 takes the fraction past 1, so the fade ends on a
            // following update.
            if (m_FadeOutDuration <= 0)
            {
                m_Background.color = m_FromColor;
            }
        }

        private void UpdateFadeIn()
        {
            // The lerp uses the fraction from before this frame's step, and Color.Lerp clamps it
            // to 0..1. Example: a 0.25 s fade at 60 fps adds about 0.067 per frame, so the
            // fraction passes 1 after about 15 frames and the next update lands exactly on
            // m_ToColor.
            m_Background.color = Color.Lerp(m_FromColor, m_ToColor, m_CurrentTime);
            // A non-positive duration would divide by zero or count backwards, so a large fixed
            // step is used instead.
            m_CurrentTime += m_FadeInDuration <= 0f ? 1000f : Time.deltaTime / m_FadeInDuration;

            OnAlphaChanged(m_Background.color.a);

            if (!IsFadeInFinished())
            {
                return;
            }

            m_IsFadingIn = false;
        }

        private void UpdateFadeOut()
        {
            m_Background.color = Color.Lerp(m_ToColor, m_FromColor, m_CurrentTime);
            m_CurrentTime += m_FadeOutDuration <= 0f ? 10f : Time.deltaTime / m_FadeOutDuration;

            OnAlphaChanged(m_Background.color.a);
            
            if (!IsFadeOutFinished ())
            {
                return;
            }

            m_IsFadingOut = false;

            // If the view was reopened during the fade-out, OnOpen has cleared this flag and the
            // view is not closed.
            if (IsFadeOutClosing)
            {
                Close();
            }
        }

        /// <summary>
        /// This is an exact colour match. It is reached because Lerp returns m_ToColor once the
        /// fraction is at least 1.
        /// </summary>
        private bool IsFadeInFinished ()
        {
            return m_Background.color == m_ToColor;
        }

        private bool IsFadeOutFinished ()
        {
            return m_Background.color == m_FromColor;
        }

        # endregion
    }
}
