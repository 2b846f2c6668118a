/*
 * Rate-us prompt: Postpone sets a postponement limit from the configured days and closes. RateUs
 * marks the prompt completed, opens the rate link formatted with this app's identifier, and
 * closes.
 */
using Game.Settings;

using UnityEngine;

namespace Game.GUI
{
	public class RateUsView : View
	{
		const string ANDROID_RATE_US_LINK = "market://details?id={0}";

		#region Member Variables
		UnityEngine.UI.Button		m_ButtonLater;
		#endregion

		#region Interface
		public void Postpone() 
		{
			UserSettings.SetRateUsAttemptsLimit(SettingsManager.Instance.GameSettings.RateUs.PostponeDays);
			Close();
		}

		public void RateUs()
		{
			UserSettings.SetRateUsState(UserSettings.ERateUsState.Completed);
			Application.OpenURL(ANDROID_RATE_US_LINK.FormatWith(Application.identifier));
			Close();
		}
		#endregion

		#region View Interface
		protected override void OnInitialize()
		{
			base.OnInitialize();

			m_ButtonLater		= this.GetComponentInChildren<UnityEngine.UI.Button>("ButtonLater", true);

			// Once the prompt has been postponed, the Later button is hidden, so it can't be
			// postponed a second time.
			if(UserSettings.GetRateUsState() == UserSettings.ERateUsState.Postponed)
				m_ButtonLater.gameObject.SetActive(false);
		}
		#endregion
	}
}
