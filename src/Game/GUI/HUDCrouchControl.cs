/*
 * Crouch button whose click calls Player.Crouch(false). Every update it mirrors the player's
 * crouch state: on touch or mouse it swaps which image shows, and on gamepad it picks the hint
 * text instead.
 */
namespace Game.GUI
{
	using Game.Gameplay;
	using Game.Settings;
	using ch.sycoforge.Decal;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

    public class HUDCrouchControl : HUDButtonControl
    {
        public Player Player { get; set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            m_ImageCrouch = this.GetComponentInChildren<Image>("ImageCrouch", true);
            m_ImageStand = this.GetComponentInChildren<Image>("ImageStand", true);
        }

		protected override void OnShow()
		{
			base.OnShow();
			ShowHint();
		}
		
		protected override void OnHide()
		{
			base.OnHide();
			HideHint();
		}
		
		protected override void OnButtonClicked()
		{
			base.OnButtonClicked();
			ActivateCrouch();
		}

        protected override void OnUpdate()
        {
            base.OnUpdate();
			UpdateCrouchContent();
        }

        private void ActivateCrouch()
        {
			if (Player == null) return;
            Player.Crouch(false);
        }
		
		private void UpdateCrouchContent()
		{
			if (Player == null) return;
			
			var isCrouching = Player.IsCrouching;
			var isStanding = !isCrouching;
			
			// Example: a standing player shows ImageCrouch with ImageStand off; once IsCrouching
			// turns true, the two swap.
			if (ControllerType != EControllerType.Gamepad)
			{
				m_ImageCrouch.gameObject.SetActive(isStanding);
				m_ImageStand.gameObject.SetActive(isCrouching);
				return;
			}
			
			// Positive text while standing, negative while crouching. ShowHint sets the text every
			// frame but calls Show only while the hint is inactive.
			ShowHint(isStanding);
		}

		private Image m_ImageCrouch;
		private Image m_ImageStand;
    }
}
