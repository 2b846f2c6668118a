namespace Game.Gameplay
{
	/// <summary>
	/// Interface for gameplay objects.
	/// </summary>
	public interface IGameplayObject
	{
		#region Properties

		/// <summary>
		/// True between Initialize and Deinitialize.
		/// </summary>
		bool IsInitialized { get; }

		/// <summary>
		/// Gets the GameplayObject root object.
		/// </summary>
		GameplayDirector GameplayDirector { get; }

		#endregion

		#region Methods

		/// <summary>
		/// Initializes gameplay object.
		/// </summary>
		/// <param name="director">The root object.</param>
		void Initialize(GameplayDirector director);
		/// <summary>
		/// Reset restores gameplay state without deinitializing.
		/// </summary>
		void Deinitialize();
		void Reset();

		#endregion
	}
}
