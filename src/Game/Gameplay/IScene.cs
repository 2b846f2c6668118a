/*
 * Scene contract: Initialize and Start methods and an IsReady flag.
 */
namespace Game.Gameplay
{
	public interface IScene
	{
		#region Properties

		bool IsReady { get; }

		#endregion

		#region Methods

		void Initialize();
		void Start();

		#endregion
	}
}
