/*
 * Pause button. A tap sends a PauseMenuRequest HUD message with this control as sender and no
 * payload. On gamepad the hint is shown and hidden along with the control.
 */
namespace Game.GUI
{
	using Game.Settings;
	using ch.sycoforge.Decal;
	using UnityEngine;
	using UnityEngine.UI;

    public class HUDPauseControl : HUDButtonControl
    {
		protected override void OnShow()
		{
            Debug.Log("111");
			base.OnShow();
			if (ControllerType == EControllerType.Gamepad)
			{
				ShowHint();
			}
		}
		
		protected override void OnHide()
		{
			base.OnHide();
			
			if (ControllerType == EControllerType.Gamepad)
			{
				HideHint();
			}
		}

        protected override void OnButtonClicked()
        {
            base.OnButtonClicked();
            RequestPauseMenu();
        }

        private void RequestPauseMenu()
        {
            Messages.Send(MessageID.HUD.PauseMenuRequest, this, null);
        }
    }
}
