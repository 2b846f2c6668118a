/*
 * Contract for screens that a Frontend initializes and later deinitializes.
 */
namespace Game.GUI
{
	public interface IScreenController
	{
		#region Methods

		void Initialize(Frontend frontend);
		void Deinitialize();

		#endregion
	}
}
