/*
 * Each frame sets the head-bob controller's player state from the player's movement: Idle at zero
 * velocity, Walking otherwise. Updates wait until OnSpawn receives a Player and pause while it is
 * dead.
 */
using Game.Gameplay;
using UnityEngine;

public class HDK_CameraStates : AgentComponent
{
	// Public variables
		// General
		public HeadBobController _HeadBobController;

	// Private variables
		// General
		private bool		busy;
        private Player      m_Player;

    protected override void OnSpawn( Agent agent )
    {
        base.OnSpawn( agent );
        m_Player = agent as Player;
    }

    // Update
    private void Update()
	{
		if (m_Player == null) return;
        if (!m_Player.IsAlive) return;

        if (m_Player.CharacterController.velocity.sqrMagnitude == 0)
		{
			_HeadBobController._PlayerState = HeadBobController.PlayerState.Idle;
		}

		if (m_Player.CharacterController.velocity.sqrMagnitude > 0)
		{
			_HeadBobController._PlayerState = HeadBobController.PlayerState.Walking;
		}
		// Checked last, so a busy camera forces Idle over the velocity result.
		if (busy)
		{
			_HeadBobController._PlayerState = HeadBobController.PlayerState.Idle;
		}
	}

	// Camera busy
	public void Busy( bool value )
	{
		busy = value;
	}
}
