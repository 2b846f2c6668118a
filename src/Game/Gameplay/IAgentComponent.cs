namespace Game.Gameplay
{
	/// <summary>
	/// Interface for agent components.
	/// </summary>
	public interface IAgentComponent
	{
		#region Methods

		/// <summary>
		/// Initializes the component in the first time after 'agent' initialization.
		/// </summary>
		/// <param name="agent">The Agent.</param>
		void Initialize(Agent agent);

		/// <summary>
		/// Deinitializes the component before 'agent' deinitialization.
		/// </summary>
		/// <param name="agent">The Agent.</param>
		void Deinitialize(Agent agent);

		/// <summary>
		/// Spawns the specified agent.
		/// </summary>
		/// <param name="agent">The Agent to spawn.</param>
		void Spawn(Agent agent);

		/// <summary>
		/// Respawns the specified agent after it was despawned.
		/// </summary>
		/// <param name="agent">The Agent to respawn.</param>
		void Respawn(Agent agent);

		/// <summary>
		/// Despawns the specified agent meens that the agent will be deactived after it.
		/// </summary>
		/// <param name="agent">The Agent to despawn.</param>
		void Despawn(Agent agent);

		#endregion
	}
}
