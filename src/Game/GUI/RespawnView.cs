/*
 * Fading respawn message: the localized respawn text with the director's current attempt number
 * formatted in.
 */
namespace Game.GUI
{
	public class RespawnView : FadingTextView
	{
		#region FadingTextView Interface
		protected override string GetText()
		{
			var	director	= Frontend.GameplayDirector;
			return Localization.LocalizationManager.Instance.GetText(director.GameSettings.Texts.RespawnTextID).FormatWith(director.Attempt);
		}
		#endregion
	}
}
