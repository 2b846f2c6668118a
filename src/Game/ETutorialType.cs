/*
 * Six tutorial topics; TutorialView gives Movement its own icon size.
 */
namespace Game
{
	public enum ETutorialType
	{
		Movement,
		Look,
		Crouch,
		TakeItem,
		DropItem,
		Hide
	}
}
