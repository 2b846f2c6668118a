/*
 * Hint zone kinds: None, or Crouch.
 */
namespace Game.Gameplay
{
	public enum EHintZone
	{
		None,
		Crouch
	}
}
