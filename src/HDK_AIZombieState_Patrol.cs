using UnityEngine;

/// <summary>
/// Walks the machine's waypoints in turn at _speed, moving on to the next one on arrival. A seen
/// living player starts the chase, with a taunt when one is ready; a heard sound alerts it.
/// </summary>
public class HDK_AIZombieState_Patrol : HDK_AIZombieState
{
	[SerializeField, Range(0f, 10f)]
	private float _speed = 1f;

	public override AIStateType GetStateType()
	{
		return AIStateType.Patrol;
	}

	public override void OnEnterState()
	{
		base.OnEnterState();

		if(_zombieStateMachine == null)
		{
			return;
		}

		_zombieStateMachine.NavAgentControl(true, true);

		_zombieStateMachine.seeking = 0;
		_zombieStateMachine.feeding = false;
		_zombieStateMachine.attackType = 0;

		_zombieStateMachine.navAgent.SetDestination(_zombieStateMachine.GetWaypointPosition(false));
		_zombieStateMachine.navAgent.isStopped = false;
	}

	public override AIStateType OnUpdate()
	{
		if(_zombieStateMachine == null)
		{
			return AIStateType.Idle;
		}

		if(_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player && Owner.GameplayDirector.Player.IsAlive)
		{
			_zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);
			return _zombieStateMachine.GetIsTauntReady() ? AIStateType.Taunt : AIStateType.Pursuit;
		}

		if(_zombieStateMachine.AudioThreat.type == AITargetType.Audio)
		{
			_zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);
			return AIStateType.Alerted;
		}

		_zombieStateMachine.speed = _speed;

		// Arrival is checked every frame rather than in OnDestinationReached, so a waypoint where
		// the zombie already stands is left as well.
		if(_zombieStateMachine.isTargetReached)
		{
			_zombieStateMachine.navAgent.SetDestination(_zombieStateMachine.GetWaypointPosition(true));
		}

		return AIStateType.Patrol;
	}
}
