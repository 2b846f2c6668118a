/*
 * Interaction button for one InteractiveObject and the player near it; Show stores both and OnHide
 * clears them. A tap, debounced by half a second, or the "Interact" input calls Interact. When the
 * object reports finished, the control hides. When the attempt fails, a hint fades in, preferring
 * the first blocker's text, and UpdateText fades it out after m_TextDuration. On touch or mouse
 * the button shows a use or place icon; on gamepad the hint stands in for it.
 */
namespace Game.GUI
{
	using Game.Gameplay;
	using UnityEngine;
	using UnityEngine.UI;

    public class HUDInteractionControl : HUDButtonControl
    {
        public void Show(InteractiveObject interaction, Player player)
        {
            m_Interaction = interaction;
            m_Player = player;
			
			if (ControllerType != EControllerType.Gamepad)
			{
				// The button shows only if IsInteractionControlVisible holds; on gamepad, base
				// OnShow has already hidden it.
				m_Button.gameObject.SetActive(IsInteractionControlVisible());
			}
			
            m_TextItemName.gameObject.SetActive(true);
            m_TextItemName.text = interaction.ItemName;
            // Show runs OnShow, which picks the icon or hint for the stored target.
            Show();
        }

        public void Hide()
        {
            if (m_Button != null)
            {
                m_Button.gameObject.SetActive(false);
            }
            m_TextItemName.gameObject.SetActive(false);
            // OnHide also clears the target and player, so later updates and taps do nothing until
            // the next Show.
            OnHide();
        }

        public void OnPlayerItemDropped()
        {
            if (m_Interaction == null) return;
			
			if (ControllerType != EControllerType.Gamepad)
			{
				m_Button.gameObject.SetActive(IsInteractionControlVisible());
			}
			
            // Calling OnShow directly re-evaluates icon and hint, since the held item decides
            // between use and place.
            OnShow();
        }
		
		protected override void OnButtonClicked()
		{
			base.OnButtonClicked();

            // As in OnUpdate, taps are ignored while no target is set.
            if (m_Interaction == null) return;

            // Example: a tap at 10.0 s sets the delay to 0.5 and OnUpdate counts it down by
            // deltaTime. A second tap at 10.3 s is ignored, one at 10.6 s goes through. The
            // "Interact" input in OnUpdate skips this delay.
            if (m_ButtonReactivationTime > 0)
            {
                return;
            }
            
            m_ButtonReactivationTime = BUTTON_REACTIVATION_DELAY;
			ActivateInteraction();
		}
		
		protected override void OnShow()
		{
			base.OnShow();
            if (m_Interaction == null) return;
			
			if (ControllerType != EControllerType.Gamepad)
			{
				var isUse = GetShowUseIcon();
				m_ImageUse.gameObject.SetActive(isUse);
				m_ImagePlace.gameObject.SetActive(!isUse);
			}
			else
			{
				if (IsInteractionControlVisible())
				{
					ShowHint();
				}
				else
				{
					HideHint();
				}
			}
			
			if (m_Interaction.ItemName.IsNullOrEmpty()) return;
			m_TextItemName.text = m_Interaction.ItemName;
			m_TextItemName.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// The place icon appears only when the held item has an ID equal to the interaction's
		/// activation item and the interaction finishes after activation. Example: holding "key" at
		/// an object whose ActivationItemID is "key" with FinishAfterActivation set gives place.
		/// Any other item, no item, or FinishAfterActivation false gives use.
		/// </summary>
		private bool GetShowUseIcon()
		{
			var item = m_Player.HoldingItem;
			
			if (item == null) return true;
			if (item.ItemID.IsNullOrEmpty()) return true;
			
			var itemID = m_Interaction.ActivationItemID;
			return itemID.IsNullOrEmpty() || !m_Interaction.FinishAfterActivation || itemID != item.ItemID;
		}
		
		protected override void OnHide()
		{
			base.OnHide();
			TextReset();
			HideHint();
			m_TextItemName.text = string.Empty;
			m_TextItemName.gameObject.SetActive(false);
			m_Interaction = null;
			m_Player = null;
		}

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // The debounce timer counts down even while no target is set.
            if (m_ButtonReactivationTime > 0)
            {
                m_ButtonReactivationTime -= Time.deltaTime;
            }
			
			UpdateText();
			
            if (m_Interaction == null) return;
            if (IsInputButtonDown("Interact"))
            {
                ActivateInteraction();
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            m_TextHint = this.GetComponentInChildren<Text>("TextHint", true);
            m_TextItemName = this.GetComponentInChildren<Text>("TextItemName", true);
			m_ImageUse = this.GetComponentInChildren<Image>("ImageUse", true);
			m_ImagePlace = this.GetComponentInChildren<Image>("ImagePlace", true);
			TextReset();
        }

		private void TextReset()
		{
            // A zero-length cross-fade to alpha 0 hides the hint at once, and clearing the time
            // cancels any pending fade-out.
            m_TextHint.CrossFadeAlpha(0f, 0f, false);
            m_HintFadeOutTime = 0f;
		}

        private void UpdateText()
        {
            // 0 means no hint is pending, otherwise the hint fades out once timeSinceLevelLoad
            // passes it.
            if (m_HintFadeOutTime == 0f) return;
            if (Time.timeSinceLevelLoad < m_HintFadeOutTime) return;
            m_TextHint.CrossFadeAlpha(0f, m_TextFadeDuration, false);
            m_HintFadeOutTime = 0f;
        }

        private void ShowImage(bool isUse)
		{
			m_ImageUse.gameObject.SetActive(isUse);
			m_ImagePlace.gameObject.SetActive(!isUse);
		}
		
		private void ActivateInteraction()
        {
            // A successful Interact shows no hint; the control hides itself only once the object
            // reports finished.
            if (m_Interaction.Interact(m_Player))
            {
                if (m_Interaction.IsFinished)
                {
                    Hide();
                }
                return;
            }

            var hint = m_Interaction.ActivationHint;
            var blocker = m_Interaction.GetFirstBlocker();
            // A blocker's own text overrides the activation hint unless it is empty.
            if (blocker != null)
            {
                hint = blocker.BlockingText.IsNullOrEmpty() ? hint : blocker.BlockingText;
            }

            // With no hint text, a failed attempt shows nothing.
            if (hint.IsNullOrEmpty()) return;

            m_TextHint.gameObject.SetActive(true);
            TextReset();

            m_TextHint.text = hint;
            m_TextHint.CrossFadeAlpha(1f, m_TextFadeDuration, false);
            // Example with the default durations: a hint shown at 20 s fades in over 0.25 s.
            // UpdateText starts a 0.25 s fade-out once timeSinceLevelLoad passes 23 s.
            m_HintFadeOutTime = Time.timeSinceLevelLoad + m_TextDuration;
        }

        private bool IsInteractionControlVisible()
        {
            // Visible needs both a player and a target, plus either an interaction the player can
            // do now or a hint that explains why not.
            return (m_Player != null && m_Interaction != null) && (m_Interaction.CanInteract(m_Player) || m_Interaction.ActivationHint.IsNullOrEmpty() == false);
        }

        private InteractiveObject m_Interaction;
        private Player m_Player;
        private Text m_TextHint;
        private Text m_TextItemName;
        private Image m_ImageUse;
        private Image m_ImagePlace;
        private float m_HintFadeOutTime;
        private float m_ButtonReactivationTime;

        private const float BUTTON_REACTIVATION_DELAY = 0.5f;
        
        [SerializeField]
        private float m_TextFadeDuration = 0.25f;
        [SerializeField]
        private float m_TextDuration = 3.0f;
    }
}
