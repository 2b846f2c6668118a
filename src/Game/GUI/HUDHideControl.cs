/*
 * Hide or leave button for a hiding place passed in through Show(HidingPlace) and cleared by
 * OnHide. Each update it hides everything while there is no place or the player is trapped.
 * Otherwise it reads the "Hide" input and keeps the button or hint visible only while CanLeave
 * holds. Activating toggles the player between using and leaving the place, then swaps the image
 * or hint text to match the new state.
 */
namespace Game.GUI
{
	using Game.Gameplay;
	using Game.Settings;
	using ch.sycoforge.Decal;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

    public class HUDHideControl : HUDButtonControl
	{
        public void Show(HidingPlace hidingPlace)
        {
            Show();
            m_HidingPlace = hidingPlace;
			
			// Base OnShow hides the button on gamepad, so only the touch or mouse path turns it
			// back on here.
			if (ControllerType != EControllerType.Gamepad)
			{
				SetButtonActive(true);
				return;
			}
			
			ShowHint();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
			
			// The images are fetched only when the control starts on a non-gamepad controller;
			// SwapImageContent reads them only on that same path.
			if (ControllerType != EControllerType.Gamepad)
			{
				m_ImageHide = this.GetComponentInChildren<Image>("ImageHide", true);
				m_ImageUnhide = this.GetComponentInChildren<Image>("ImageUnhide", true);
				SwapImageContent(false);
			}
        }

		protected override void OnButtonClicked()
		{
			ActivateHidingPlace();
		}
		
		protected override void OnHide()
		{
			base.OnHide();
			HideHint();
            m_HidingPlace = null;
		}

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (IsPlayerInsideTrap())
            {
                HideHint();
                SetButtonActive(false);
                return;
            }

            if (IsInputButtonDown("Hide"))
            {
                ActivateHidingPlace();
            }
			
            ShowControl(m_HidingPlace.CanLeave);
        }

		private void SwapImageContent(bool isHiden)
		{
			if (ControllerType != EControllerType.Gamepad)
			{
				m_ImageHide.gameObject.SetActive(!isHiden);
				m_ImageUnhide.gameObject.SetActive(isHiden);
				return;
			}
			
			ShowHint(!isHiden);
		}
		
		private void ShowControl(bool show)
		{
			if (m_HidingPlace == null) return;
			
			if (ControllerType == EControllerType.Gamepad)
            {
                if (show)
                {
                    // Gamepad example: a player not yet hidden gets the positive hint text and a
                    // hidden one gets the negative text. The player is read through Frontend, not
                    // through the hiding place.
                    ShowHint(!Frontend.GameplayDirector.Player.IsHidden);
                }
                else
                {
                    HideHint();
                }
                return;
            }
			
            SetButtonActive(show);
		}

        private void ActivateHidingPlace()
        {
            if (m_HidingPlace == null) return;
            var player = m_HidingPlace.Player;
            if (player == null) return;

            // While CanLeave is false nothing toggles, in either direction.
            if (!m_HidingPlace.CanLeave) return;
			
            if (player.IsHidden == false)
            {
                player.UseHidingPlace(m_HidingPlace);
            }
            else
            {
                player.LeaveHidingPlace(m_HidingPlace);
            }
			// IsHidden is read after the call, so the images match whatever state the call left.
			// ShowControl(false) then hides the control until the next update shows it again,
			// provided CanLeave still holds.
			SwapImageContent(player.IsHidden);
			ShowControl(false);
        }

        private bool IsPlayerInsideTrap()
        {
            // No hiding place counts as trapped, so OnUpdate returns before it reaches
            // m_HidingPlace.CanLeave with a null place.
            if (m_HidingPlace == null) return true;
            var player = m_HidingPlace.Player;
            return (player == null || player.IsInsideTrap);
        }

		private Image m_ImageHide;
		private Image m_ImageUnhide;
		private HidingPlace m_HidingPlace;
    }
}
