/*
 * Controller kinds Touchpad and Gamepad, with Unknown as the zero default.
 */
namespace Game
{
	public enum EControllerType
	{
		Unknown,
		Touchpad,
		Gamepad
	}
}
