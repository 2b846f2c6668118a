/*
 * Base for menu views driven by a gamepad or keyboard. Next plays the click sound unless silent,
 * then calls OnNext; Back calls OnBack, which plays the sound by default. Opening a view selects
 * the last recorded selection or the default control, and starts a delay during which
 * IsControlEnabled is false, so Cancel is ignored. Each update counts that delay down. When the
 * event system loses its selection, the update reselects the last selected object, with
 * IsAutoFocus set to true during that call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.GUI
{
    public abstract class NintendoBaseView : View
    {
        public Selectable DefaultControl;
        public Selectable LastSelected { get; protected set; }

        //This sound will play for the cancel and ok button on every view.
        public AudioClip ClickSound;

        protected bool IsAutoFocus { get; private set; }
        /// <summary>
        /// With EnableControlsAfter at 0.25 and frames of 1/60 second, input is enabled after about
        /// 15 frames.
        /// </summary>
        protected bool IsControlEnabled { get { return m_EnableControlsTimer <= 0; } }

        private GameObject m_LastSelectedGO;
        private float m_EnableControlsTimer;
        //Time to enable the controls after opening a view.
        public float EnableControlsAfter = 0.25f;

        protected virtual void OnNext()
        {

        }

        protected virtual void OnBack()
        {
            PlayClickSound();
        }

        public void Next()
        {
            Next(false);
        }

        public void Next(bool silent)
        {
            if (!silent)
            {
                PlayClickSound();
            }
            OnNext();
        }

        public void Back()
        {
            OnBack();
        }

        protected void PlayClickSound()
        {
            Frontend.AudioSource.PlayOneShot(ClickSound);
        }

        protected void SetEnableControlTimer()
        {
            m_EnableControlsTimer = EnableControlsAfter;
        }

        /// <summary>
        /// A subclass that overrides OnOpen without calling this method must call
        /// SetEnableControlTimer itself to keep the input delay.
        /// </summary>
        protected override void OnOpen()
        {
            SetEnableControlTimer();

            if (LastSelected != null)
            {
                LastSelected.Select();
                LastSelected.OnSelect(null);
            }else if (DefaultControl != null)
            {
                DefaultControl.Select();
                DefaultControl.OnSelect(null);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if(m_EnableControlsTimer > 0)
            {
                // Clamping at zero keeps the timer from going negative, so IsControlEnabled stays
                // true until the timer is set again.
                m_EnableControlsTimer = Mathf.Max(m_EnableControlsTimer - Time.deltaTime, 0);
            }

            if (IsControlEnabled && Input.GetButtonDown("Cancel"))
            {
                Back();
            }

            MaintainFocus();

        }

        /// <summary>
        /// Records the current selection each frame. When nothing is selected, it puts focus back
        /// on the last recorded object, so gamepad navigation always has a starting point.
        /// </summary>
        private void MaintainFocus()
		{
			var go = EventSystem.current.currentSelectedGameObject;
			if (go != null)
			{
				this.m_LastSelectedGO = go;
				return;
			}

			IsAutoFocus = true;
			FocusLastSelectedGameObject();
			IsAutoFocus = false;

		}

		private void FocusLastSelectedGameObject()
		{
			if (this.m_LastSelectedGO == null)
			{
				return;
			}

            var selectable = this.m_LastSelectedGO.GetComponent<Selectable>();
            selectable.Select();
            selectable.OnSelect(null);
		}
	}
}
