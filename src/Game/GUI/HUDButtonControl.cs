/*
 * Wraps a child UI Button so HUD controls can react to taps. OnInitialize hooks the button's
 * onClick to an internal handler. That handler first runs the virtual OnButtonClicked hook for
 * subclasses, then raises ButtonClicked for outside listeners. On a gamepad the button object is
 * hidden when the control shows, so subclasses show hints instead. OnDeinitialize removes the
 * click listeners and drops all event subscribers.
 */
namespace Game.GUI
{
	using System;
	using Game.Settings;
	using ch.sycoforge.Decal;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

    public class HUDButtonControl : HUDControl
    {
        protected Button m_Button;

        /// <summary>
        /// Forwards to the private m_ButtonClicked, so every subscriber sits in one field that
        /// OnDeinitialize can clear.
        /// </summary>
        public event Action<HUDButtonControl> ButtonClicked
        {
            add { m_ButtonClicked += value; }
            remove { m_ButtonClicked -= value; }
        }

        protected virtual void OnButtonClicked() { }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The true argument also searches inactive children, so a button disabled in the
            // prefab is still found.
            m_Button = GetComponentInChildren<Button>(true);
            m_Button.onClick.AddListener(OnButtonClicked_Internal);
        }

        protected override void OnShow()
        {
            base.OnShow();
            if (ControllerType == EControllerType.Gamepad)
            {
                SetButtonActive(false);
            }
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            if (m_Button == null) return;
            m_Button.onClick.RemoveAllListeners();
            m_ButtonClicked = null;
        }
        protected void SetButtonActive(bool isActive)
        {
            if (m_Button == null) return;
            m_Button.gameObject.SetActive(isActive);
        }

        private void OnButtonClicked_Internal()
        {
            OnButtonClicked();
            if (m_ButtonClicked == null) return;
            m_ButtonClicked(this);
        }

		private event Action<HUDButtonControl> m_ButtonClicked;
    }
}
