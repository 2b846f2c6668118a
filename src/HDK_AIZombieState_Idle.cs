using UnityEngine;

/// <summary>
/// Stands still for _idleTime seconds, then patrols. A seen living player starts the chase, with a
/// taunt when one is ready; a heard sound alerts it.
/// </summary>
public class HDK_AIZombieState_Idle : HDK_AIZombieState
{
	[SerializeField]
	private float _idleTime = 2f;

	private float _timer;

	public override AIStateType GetStateType()
	{
		return AIStateType.Idle;
	}

	public override void OnEnterState()
	{
		base.OnEnterState();

		if(_zombieStateMachine == null)
		{
			return;
		}

		_zombieStateMachine.NavAgentControl(true, false);

		_zombieStateMachine.speed = 0f;
		_zombieStateMachine.seeking = 0;
		_zombieStateMachine.feeding = false;
		_zombieStateMachine.attackType = 0;
		_zombieStateMachine.ClearTarget();

		_timer = 0f;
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

		_timer += Time.deltaTime;
		return _timer > _idleTime ? AIStateType.Patrol : AIStateType.Idle;
	}
}
