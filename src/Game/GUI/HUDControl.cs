/*
 * Base for HUD controls that adds controller awareness and an optional hint. The hint child is
 * found on initialize. ShowHint displays it only on gamepad: it first picks the positive or
 * negative text, then calls Show only if the hint is not already active.
 */
namespace Game.GUI
{
	using UnityEngine;
	using UnityEngine.EventSystems;

    public abstract class HUDControl : GUIBehaviour
    {
        public EControllerType ControllerType
        {
            get
            {
                // Without a Frontend the type reads as Unknown, which counts as non-gamepad in the
                // Gamepad comparisons.
                return (Frontend != null) ? Frontend.ControllerType : EControllerType.Unknown;
            }
        }

        public void ShowHint(bool isPositive = true)
        {
            if (m_Hint == null) return;
			if (ControllerType != EControllerType.Gamepad) return;
			
			if (isPositive)
			{
				m_Hint.IsPositiveTextVisible = true;
			}
			else
			{
				m_Hint.IsNegativeTextVisible = true;
			}
			
            if (m_Hint.isActiveAndEnabled) return;
			m_Hint.Show();
        }

		public void HideHint()
		{
            if (m_Hint == null) return;
            m_Hint.Hide();
		}

        protected override void OnInitialize()
        {
            base.OnInitialize();
            m_Hint = GetComponentInChildren<HUDHintControl>(true);
        }

        protected bool IsInputButtonDown(string buttonName)
        {
            // A time scale of 0 blocks input, so these checks report no press while time is
            // stopped.
            return (Time.timeScale != 0) && Input.GetButtonDown(buttonName);
        }

        protected bool IsInputButtonUp(string buttonName)
        {
            return (Time.timeScale != 0) && Input.GetButtonUp(buttonName);
        }

		private HUDHintControl m_Hint;
    }
}
