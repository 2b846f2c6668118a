using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using Game.Gameplay;
using Game.Gameplay.AI;

/// <summary>
/// Patrols the player's hiding-place waypoints after losing them, lingering at each and sometimes
/// leaving a trap, until a threat appears or the random state time runs out.
/// </summary>
public class HDK_AIZombieState_TargetLost : HDK_AIZombieState
{
	[SerializeField] float m_MinStateTime = 10f;
	[SerializeField] float m_MaxStateTime = 25f;
	[SerializeField] float m_Speed = 1f;
	[SerializeField] float m_PatrolTrapChance = 0.5f;
	[SerializeField] float m_MaxSpawnTrapTime = 5f;

	private List<Vector3> m_Waypoints = new List<Vector3>();
	private Vector3 m_Destination = Vector3.zero;
	private float m_StateEndTime;
	private float m_SpawnTrapTime;
	private Player m_PlayerTarget;

	public override AIStateType GetStateType()
	{
		return AIStateType.TargetLost;
	}

	public override void OnEnterState()
	{
		base.OnEnterState();
		if (_zombieStateMachine == null) return;

		// State length is random in [min, max), for example 10 to 25 seconds with the defaults.
		m_StateEndTime = Time.timeSinceLevelLoad + Random.Range(m_MinStateTime, m_MaxStateTime);
		// Cached on entry because LoadWaypoints and the hidden check both read this player.
		m_PlayerTarget = _stateMachine.Owner.GameplayDirector.Player;

        // load waypoints
        LoadWaypoints();

		// reset state-machine
		_zombieStateMachine.navAgent.isStopped = true;
		_zombieStateMachine.NavAgentControl( true, true );
		_zombieStateMachine.seeking = 0;
		_zombieStateMachine.feeding = false;
		_zombieStateMachine.attackType = 0;
		_zombieStateMachine.speed = 0f;
		_zombieStateMachine.ClearTarget();
		_zombieStateMachine.navAgent.isStopped = true;

		m_SpawnTrapTime = 0f;
		SetNextDestination(); // set a new destination
	}

	public override AIStateType OnUpdate()
	{
		if (_zombieStateMachine == null) return AIStateType.Idle;

		var gameplayDirector = _zombieStateMachine.Owner != null ? _zombieStateMachine.Owner.GameplayDirector : null;
		// The threat checks below run in priority order: player, light, audio, food. The first
		// match wins.
		if (gameplayDirector == null || gameplayDirector.Player == null || !gameplayDirector.Player.IsAlive) return AIStateType.Idle;

		// if player detected
		if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player && !m_PlayerTarget.IsHidden)
		{
			_zombieStateMachine.SetTarget( _zombieStateMachine.VisualThreat );
			// play a taunt and run towards the player
			if (_zombieStateMachine.GetIsTauntReady())
				return AIStateType.Taunt;
			else // start running to the player
				return AIStateType.Pursuit;
		}

		// if bright light detected
		if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Light)
		{
			_zombieStateMachine.SetTarget( _zombieStateMachine.VisualThreat );
			return AIStateType.Alerted;
		}

		// if audio threat detected
		if (_zombieStateMachine.AudioThreat.type == AITargetType.Audio || _zombieStateMachine.targetType == AITargetType.Audio)
		{
			_zombieStateMachine.SetTarget( _zombieStateMachine.AudioThreat );
			return AIStateType.Alerted;
		}

		// see food
		if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Food)
		{
			_zombieStateMachine.SetTarget( _zombieStateMachine.VisualThreat );
			return AIStateType.Pursuit;
		}

		// spawn trap if any
		TrySpawnTrap();
		// Vector3.zero marks "no destination", both when no waypoint was found and right after a
		// trap was dropped.
		if (m_Destination == Vector3.zero) //this means that there is no valid destination or the trap has just been spawned
		{
			_zombieStateMachine.IsTrapSpawnPlanned = true; //just in case there is no trap planned to be spawned
			return AIStateType.Alerted;
		}

		// check if our nav-agent is already calculatin a path to our destination
		if (_zombieStateMachine.navAgent.pathPending)
		{
			// Hold still while the path is computed, so the zombie does not walk on a stale path.
			_zombieStateMachine.speed = 0f;
			return AIStateType.TargetLost;
		}
		else if (m_SpawnTrapTime < Time.timeSinceLevelLoad)
			_zombieStateMachine.speed = m_Speed;

        // If we want to rotate the zombie using nav-agent
		if (!_zombieStateMachine.useRootRotation)
        {
            Vector3 newDirection = _zombieStateMachine.navAgent.desiredVelocity;

			if (newDirection != Vector3.zero)
			{
				Quaternion newRotation = Quaternion.LookRotation(newDirection);
				_zombieStateMachine.transform.rotation = Quaternion.Slerp(_zombieStateMachine.transform.rotation, newRotation, Time.deltaTime * 1f);
			}
		}

		// update destination in navigation agent :)
		_zombieStateMachine.navAgent.SetDestination(m_Destination);

		// on state end, head back to the waypoint and become alerted
		if (Time.timeSinceLevelLoad > m_StateEndTime)
		{
			// On timeout the agent is sent to the state machine's own waypoint, not a patrol
			// point.
			_zombieStateMachine.navAgent.SetDestination(_zombieStateMachine.GetWaypointPosition(false));
			_zombieStateMachine.navAgent.isStopped = false;
			return AIStateType.Alerted;
		}

        // Keep patroling ^_^
        return AIStateType.TargetLost;
	}

	public override void OnDestinationReached( bool isReached )
	{
		base.OnDestinationReached(isReached);
		if (_zombieStateMachine == null || !isReached) return;

		//consider only if trap has not been spawned yet
		if (m_SpawnTrapTime > 0f) return;

		//let the zombie linger for a while on waypoint before going forward
		//if it lingers too long it's not a big deal, because as soon as the new destination is set, it will resume the patroling
		_zombieStateMachine.speed = 0f;
		// Lingers 1 to max seconds. OnUpdate restores speed only after this time passes, and zero
		// means no trap is pending.
		m_SpawnTrapTime = Time.timeSinceLevelLoad + Random.Range(1f, m_MaxSpawnTrapTime);
	}

	void LoadWaypoints()
	{
		// Refilled on each entry, so waypoints of an earlier hiding place are not visited again.
		// With no hiding place the list stays empty, and GetRandomWaypoint samples near the zombie.
		m_Waypoints.Clear();
		if (m_PlayerTarget.HidingPlace == null) return;
		foreach (AIWaypoint waypoint in m_PlayerTarget.HidingPlace.AIWaypoints)
			m_Waypoints.Add(waypoint.Position);
	}

	Vector3 GetRandomWaypoint()
    {
		Vector3 waypoint;
		if (m_Waypoints.Count > 0)
		{
            //shake a bit the sequence, why? coz we can
            m_Waypoints.Shuffle();

			//find unblocked waypoint
			int index = m_Waypoints.Count;
			//iterate in revese order, so we can remove an item quickly
			while (index-- > 0)
            {
                waypoint		= m_Waypoints[ index ];
				// Blocked waypoints stay in the list. A chosen one is removed, so each is visited
				// at most once.
				if (Owner.GameplayDirector.TrapsManager.IsPositionValid(waypoint))
                {
                    m_Waypoints.RemoveAt( index );
                    return waypoint;
                }
            }
		}
        else
        {
            //if there are no waypoint, use a radius around :)
            NavMeshHit hit;
            // Only reached when the list is empty. Looks for a navmesh point within 2 units of the
            // zombie.
            if (NavMesh.SamplePosition(transform.position, out hit, 2f, _stateMachine.navAgent.areaMask))
                return hit.position;
        }
		//no waypoints are available
		return Vector3.zero;
	}

	void SetNextDestination()
	{
		// get a random waypoint to go to :)
		m_Destination = GetRandomWaypoint();
		// The agent is left untouched here, and OnUpdate sees the zero destination and switches to
		// Alerted.
		if (m_Destination == Vector3.zero) return; //no valid waypoints at the moment

		// set a waypoint as a target
		_zombieStateMachine.SetTarget(AITargetType.Waypoint, null, m_Destination, (m_Destination - transform.position).magnitude);

		// resume moving to possibly a newly set destination
		_zombieStateMachine.navAgent.isStopped = false;
		_zombieStateMachine.navAgent.SetDestination(m_Destination);
	}

	void TrySpawnTrap()
	{
		//do we also have positin?
		if (m_Destination == Vector3.zero) return;
		//is it time to spawn trap already?
		if (m_SpawnTrapTime <= 0f) return;
		// Fires only once a linger time was set and has elapsed.
		if (m_SpawnTrapTime > Time.timeSinceLevelLoad) return;

		//spawn trap and discard waypoint
		m_SpawnTrapTime	= 0f;
		_zombieStateMachine.SpawnTrap( m_Destination );
		// With a chance of 0.5, about every second trap plans another one.
		if (Random.Range(0f, 1f) <= m_PatrolTrapChance)
		    _zombieStateMachine.IsTrapSpawnPlanned = true; //try to spawn trap again on next destination
		m_Destination	= Vector3.zero;
	}
}
