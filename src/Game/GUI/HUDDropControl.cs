/*
 * Drop button. A tap or the "Drop" input both send a DropItemRequest HUD message, with this
 * control as sender and no payload. The hint is shown and hidden along with the control.
 */
namespace Game.GUI
{
	using Game.Settings;
	using ch.sycoforge.Decal;
	using UnityEngine;
	using UnityEngine.UI;

    public class HUDDropControl : HUDButtonControl
    {
		protected override void OnButtonClicked()
		{
			base.OnButtonClicked();
			DropItem();
		}

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (IsInputButtonDown("Drop"))
			{
				DropItem();
			}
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

        private void DropItem()
        {
            Messages.Send(MessageID.HUD.DropItemRequest, this, null);
        }
    }
}
