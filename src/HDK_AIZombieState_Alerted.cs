using System;
using Game.Gameplay;
using UnityEngine;

/// <summary>
/// Stands still for _maxDuration seconds once something caught its attention. A seen living player
/// starts the chase, with a taunt when one is ready; a heard sound is followed at once. Then, if
/// TargetLost planned another trap and the player still hides where a waypoint is free of traps,
/// it searches there again; otherwise it goes back to its patrol.
/// </summary>
public class HDK_AIZombieState_Alerted : HDK_AIZombieState
{
	[SerializeField, Range(0f, 60f)]
	private float _maxDuration = 5f;

	private float _timer;

	private bool _isTrapSpawnPlanned;

	public override AIStateType GetStateType()
	{
		return AIStateType.Alerted;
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

		_timer = 0f;

		// TargetLost sets the plan when it leaves a hiding-place waypoint; it is used up here.
		_isTrapSpawnPlanned = _zombieStateMachine.IsTrapSpawnPlanned;
		_zombieStateMachine.IsTrapSpawnPlanned = false;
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
			return AIStateType.Pursuit;
		}

		_timer += Time.deltaTime;
		if(_timer < _maxDuration)
		{
			return AIStateType.Alerted;
		}

		GameplayDirector director = Owner.GameplayDirector;
		HidingPlace hidingPlace = director.Player.HidingPlace;
		if(_isTrapSpawnPlanned && hidingPlace != null && Array.Exists(hidingPlace.AIWaypoints, waypoint => director.TrapsManager.IsPositionValid(waypoint.Position)))
		{
			return AIStateType.TargetLost;
		}

		return AIStateType.Patrol;
	}
}
