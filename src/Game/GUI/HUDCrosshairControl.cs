/*
 * Shows a crosshair made of two independent images, basic and interaction. Either setter first
 * shows the whole control if it is inactive. Initialization starts with only the basic image on.
 */
namespace Game.GUI
{
	using Game.Settings;
	using ch.sycoforge.Decal;
	using UnityEngine;
	using UnityEngine.UI;

    public class HUDCrosshairControl : GUIBehaviour
    {
        public void ShowInteraction(bool show)
        {
			if (!isActiveAndEnabled)
			{
				Show();
			}
			
            m_Interaction.gameObject.SetActive(show);
        }

		public void ShowBasic(bool show)
		{
            if (!isActiveAndEnabled)
			{
                Show();
			}
			
            m_Basic.gameObject.SetActive(show);
		}
		
		protected override void OnInitialize()
		{
			base.OnInitialize();
            m_Basic = this.GetComponentInChildren<Image>("ImageBasic", true);
            m_Interaction = this.GetComponentInChildren<Image>("ImageInteraction", true);
            m_Basic.gameObject.SetActive(true);
            m_Interaction.gameObject.SetActive(false);
        }
		
		private Image m_Basic;
		private Image m_Interaction;
    }
}
