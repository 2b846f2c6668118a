/*
 * Object set up and started against an IScene, reporting whether it is ready for activation.
 */
namespace Game.Gameplay
{
	public interface ISceneObject
	{
		#region Properties

		bool IsReadyForActivation { get; }

		#endregion

		#region Methods

		void Initialize(IScene scene);
		void Start(IScene scene);

		#endregion
	}
}
