/*
 * Chases the zombie's current target, a visual player or an audio source, along the navmesh and
 * picks the next AI state each frame. OnEnterState resets the timers, caches the player and the
 * difficulty speed bonus and sets a first destination. OnUpdate then checks, in order, the time
 * limit, melee attack, hiding, a pending target-lost request, arrival and path validity, and
 * finally re-aims the destination at the latest threat. OnDestinationReached only raises a flag
 * that the next OnUpdate turns into TargetLost, and OnAnimatorIKUpdated blends the head look-at
 * toward the target.
 */
using UnityEngine;
using UnityEngine.AI;

public class HDK_AIZombieState_Pursuit : HDK_AIZombieState
{
	[SerializeField, Range(0f, 10f)]
	private float _speed = 1f;
	
	[SerializeField, Range(0f, 1f)]
	private float _lookAtWeight = 0.7f;
	
	[SerializeField, Range(0f, 90f)]
	private float _lookAtAngleThreshold = 15f;
	
	private float _currentLookAtWeight;

	[SerializeField]
	private float _slerpSpeed = 5f;

	/// <summary>
	/// Scales threat distance into a repath interval that is then clamped to the visual or audio
	/// bounds below; e.g. 20 units × 0.035 = 0.7 s.
	/// </summary>
	[SerializeField]
	private float _repathDistanceMultiplier = 0.035f;
	
	[SerializeField]
	private float _repathVisualMinDuration = 0.05f;
	
	[SerializeField]
	private float _repathVisualMaxDuration = 5f;
	
	[SerializeField]
	private float _repathAudioMinDuration = 0.25f;
	
	[SerializeField]
	private float _repathAudioMaxDuration = 5f;
	
	/// <summary>
	/// Both timers restart on entry; _timer limits the whole pursuit, while _repathTimer spaces out
	/// the distance-based destination refreshes.
	/// </summary>
	private float _timer;
	
	private float _repathTimer;

	/// <summary>
	/// Once _timer passes this many seconds, OnUpdate gives up and returns Patrol.
	/// </summary>
	[SerializeField]
	private float _maxDuration = 40f;

	private Game.Gameplay.Player _playerTarget;

	private float _speedBonus;
	
	/// <summary>
	/// Set by OnDestinationReached for an audio target, then consumed and reset by the next
	/// OnUpdate.
	/// </summary>
	private bool _isTargetLostRequest;
	
	public override AIStateType GetStateType()
	{
		return AIStateType.Pursuit;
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

		// Read once per entry and added to _speed whenever the path is ready.
		_speedBonus = _zombieStateMachine.Owner.GameplayDirector.Difficulty.AISpeedBonus;
		
		_timer = 0f;
		_repathTimer = 0f;

		_zombieStateMachine.SetDestination(_zombieStateMachine.targetPosition);
		_zombieStateMachine.navAgent.isStopped = false;
		
		_currentLookAtWeight = 0f;

		// Cached here for the hidden check in OnUpdate.
		_playerTarget = _stateMachine.Owner.GameplayDirector.Player;
	}
	
	public override AIStateType OnUpdate()
	{
		_timer += Time.deltaTime;
		_repathTimer += Time.deltaTime;
		
		if(_timer > _maxDuration)
		{
			return AIStateType.Patrol;
		}
		
		// Attack needs both melee range and line of sight; a hidden player ends the chase before
		// any pathing is done.
		if(_stateMachine.targetType == AITargetType.Visual_Player)
		{
			//NOTE: Attack player
			if(_zombieStateMachine.inMeleeRange && IsPlayerInLineOfSight())
			{
				return AIStateType.Attack;
			}
			
			if(_playerTarget.IsHidden)
			{
				return AIStateType.TargetLost;
			}
		}
		
		if(_isTargetLostRequest)
		{
			_isTargetLostRequest = false;
			return AIStateType.TargetLost;
		}
		
		if(_zombieStateMachine.isTargetReached)
		{
			// Reaching an audio source ends that lead: the target and audio threat are cleared
			// before falling back to Alerted.
			if(_stateMachine.targetType == AITargetType.Audio)
			{
				_stateMachine.ClearTarget();
				_stateMachine.AudioThreat.Clear();
				return GetNextState(AIStateType.Alerted);
			}
			else if(_stateMachine.targetType == AITargetType.Visual_Player && _zombieStateMachine.inMeleeRange == false)
			{
				return GetNextState(AIStateType.Alerted);
			}
		}

		// && binds tighter than ||, so this fires on a stale path, on no path with none pending,
		// or on any status other than PathComplete, such as a partial path.
		if(_zombieStateMachine.navAgent.isPathStale || (!_zombieStateMachine.navAgent.hasPath && !_zombieStateMachine.navAgent.pathPending || _zombieStateMachine.navAgent.pathStatus != NavMeshPathStatus.PathComplete))
		{
			_zombieStateMachine.SetDestination(_zombieStateMachine.navAgent.pathEndPosition);
			return GetNextState(AIStateType.Alerted);
		}

		// Holding speed at 0 while the path is computed keeps the zombie still until it has a
		// route.
		if(_zombieStateMachine.navAgent.pathPending)
		{
			_zombieStateMachine.speed = 0;
		}
		else
		{
			_zombieStateMachine.speed = _speed + _speedBonus;
			
			// A reached visual player is faced at once on the horizontal plane; while moving, the
			// zombie instead eases toward the agent's desired velocity, which must be non-zero to
			// give LookRotation a direction.
			if(_zombieStateMachine.useRootRotation == false && _zombieStateMachine.targetType == AITargetType.Visual_Player && _zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player && _zombieStateMachine.isTargetReached)
			{
				var lookPos = _zombieStateMachine.targetPosition;
				lookPos.y = _zombieStateMachine.transform.position.y;
				var rotation = Quaternion.LookRotation(lookPos - _zombieStateMachine.transform.position);
				_zombieStateMachine.transform.rotation = rotation;
			}
			else if(_stateMachine.useRootRotation == false && !_zombieStateMachine.isTargetReached && _zombieStateMachine.navAgent.desiredVelocity != Vector3.zero)
			{
				var rotation = Quaternion.LookRotation(_zombieStateMachine.navAgent.desiredVelocity);
				_zombieStateMachine.transform.rotation = Quaternion.Slerp(_zombieStateMachine.transform.rotation, rotation, Time.deltaTime * _slerpSpeed);
			}
			else if(_zombieStateMachine.isTargetReached)
			{
				// Arrived, but neither rotation case applied (for example with root rotation on),
				// so the target counts as lost.
				return GetNextState(AIStateType.TargetLost);
			}
		}
		
		if(_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player)
		{
			// Repaths only when the threat has moved and the interval has passed: at 200 units,
			// 200 × 0.035 = 7 s, which clamps to _repathVisualMaxDuration, 5 s.
			if(_zombieStateMachine.targetPosition != _zombieStateMachine.VisualThreat.position && Mathf.Clamp(_zombieStateMachine.VisualThreat.distance * _repathDistanceMultiplier, _repathVisualMinDuration, _repathVisualMaxDuration) < _repathTimer)
			{
				_zombieStateMachine.SetDestination(_zombieStateMachine.VisualThreat.position);
				_repathTimer = 0f;
			}
			
			_zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);

			// The returned destination replaces the threat position; a Vector3.zero result clears
			// the visual threat and drops to Alerted.
			var destination = _zombieStateMachine.SetDestination(_zombieStateMachine.VisualThreat.position);
			if(destination.Equals(Vector3.zero))
			{
				_zombieStateMachine.VisualThreat.Clear();
				return AIStateType.Alerted;
			}
			
			_zombieStateMachine.VisualThreat.SetPosition(destination);
			
			return AIStateType.Pursuit;
		}
		else
		{
			// With no current sighting, a remembered player target is still chased at its last
			// position.
			if(_zombieStateMachine.targetType == AITargetType.Visual_Player)
			{
				var destination = _zombieStateMachine.SetDestination(_zombieStateMachine.targetPosition);
				if(destination.Equals(Vector3.zero))
				{
					_zombieStateMachine.VisualThreat.Clear();
					return AIStateType.Alerted;
				}
				
				_zombieStateMachine.VisualThreat.SetPosition(destination);
				return AIStateType.Pursuit;
			}
			else
			{
				if(_zombieStateMachine.AudioThreat.type == AITargetType.Audio && _zombieStateMachine.targetType == AITargetType.Audio)
				{
					// A sound from a different collider retargets the zombie and returns Alerted
					// instead of continuing the chase.
					if(_zombieStateMachine.targetColliderID != _zombieStateMachine.AudioThreat.collider.GetInstanceID())
					{
						_zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);
						return GetNextState(AIStateType.Alerted);
					}
					else
					{
						// Same interval rule as for sight but with the audio bounds, so never
						// shorter than 0.25 s by default.
						if(_zombieStateMachine.targetPosition != _zombieStateMachine.AudioThreat.position && Mathf.Clamp(_zombieStateMachine.AudioThreat.distance * _repathDistanceMultiplier, _repathAudioMinDuration, _repathAudioMaxDuration) < _repathTimer)
						{
							_zombieStateMachine.SetDestination(_zombieStateMachine.AudioThreat.position);
							_repathTimer = 0f;
						}
						
						_zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);

						var destination = _zombieStateMachine.SetDestination(_zombieStateMachine.AudioThreat.position);
						if(destination.Equals(Vector3.zero))
						{
							_zombieStateMachine.AudioThreat.Clear();
							return AIStateType.Alerted;
						}
						
						_zombieStateMachine.AudioThreat.SetPosition(destination);
					}
					return AIStateType.Pursuit;
				}
			}
		}
		
		return AIStateType.Pursuit;
	}
	
	/// <summary>
	/// Returns its argument unchanged.
	/// </summary>
	private static AIStateType GetNextState(AIStateType type)
	{
		return type;
	}
	
	public override void OnAnimatorIKUpdated()
	{
		if(_zombieStateMachine == null)
		{
			return;
		}
		
		// The weight eases by Lerp with Time.deltaTime, so from 0 toward 0.7 at a 0.02 s frame it
		// first reaches 0.014.
		if(Vector3.Angle(_zombieStateMachine.transform.forward, _zombieStateMachine.targetPosition - _zombieStateMachine.transform.position) < _lookAtAngleThreshold)
		{
			_zombieStateMachine.animator.SetLookAtPosition(_zombieStateMachine.targetPosition + Vector3.up);
			_currentLookAtWeight = Mathf.Lerp(_currentLookAtWeight, _lookAtWeight, Time.deltaTime);
			_zombieStateMachine.animator.SetLookAtWeight(_currentLookAtWeight);
		}
		else
		{
			_currentLookAtWeight = Mathf.Lerp(_currentLookAtWeight, 0f, Time.deltaTime);
			_zombieStateMachine.animator.SetLookAtWeight(_currentLookAtWeight);
		}
	}
	
	public override void OnDestinationReached(bool isReached)
	{
		base.OnDestinationReached(isReached);
		
		// Only a real arrival is handled, and only an audio target reacts to it.
		if(!isReached)
		{
			return;
		}
		
		if(_zombieStateMachine.targetType == AITargetType.Audio)
		{
			_zombieStateMachine.ClearTarget();
			_isTargetLostRequest = true;
			_zombieStateMachine.AudioThreat.Clear();
		}
	}
}
