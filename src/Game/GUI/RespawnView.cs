namespace Game.GUI
{
	public class RespawnView : FadingTextView
	{
		#region FadingTextView Interface
		protected override string GetText()
		{
			var	gameplayController	= Frontend.GameplayDirector;
			// The localized text's placeholder is filled with the current attempt number.
			return Localization.LocalizationManager.Instance.GetText(gameplayController.GameSettings.Texts.RespawnTextID).FormatWith(gameplayController.Attempt);
		}
		#endregion
	}
}
