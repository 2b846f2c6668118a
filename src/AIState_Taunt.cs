/*
 * Holds a zombie still for a fixed taunt period, then picks its next state from the player's
 * status and the current visual and audio threats. Entering stops the nav agent, clears the
 * seeking, feeding, attack and speed values, sets the taunt type and calls the owner's attack.
 * Leaving resets the taunt type to zero.
 */
using UnityEngine;

public class AIState_Taunt : HDK_AIZombieState
{
    [SerializeField]
    private float m_TauntTime = 1f;

    /// <summary>
    /// Counts down from m_TauntTime on each update, and the state stays Taunt while it is above
    /// zero.
    /// </summary>
    private float m_TauntTimeLeft;

    private Game.Gameplay.Player m_PlayerTarget;

    public override AIStateType GetStateType()
    {
        return AIStateType.Taunt;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        if (_zombieStateMachine == null)
        {
            return;
        }

        m_TauntTimeLeft = m_TauntTime;

        // Cached on entry and used later for the hidden check on a visual player threat.
        m_PlayerTarget = _stateMachine.Owner.GameplayDirector.Player;

        _zombieStateMachine.navAgent.isStopped = true;
        _zombieStateMachine.NavAgentControl(false, false);

        _zombieStateMachine.seeking = 0;
        _zombieStateMachine.feeding = false;
        _zombieStateMachine.attackType = 0;
        _zombieStateMachine.speed = 0.0f;
        _zombieStateMachine.tauntType = 1;

        Owner.Attack();
    }

    public override void OnExitState()
    {
        base.OnExitState();

        _zombieStateMachine.tauntType = 0;
    }

    public override AIStateType OnUpdate()
    {
        m_TauntTimeLeft -= Time.deltaTime;

        if (m_TauntTimeLeft > 0f)
        {
            return AIStateType.Taunt;
        }

        if (_zombieStateMachine == null)
        {
            return AIStateType.Idle;
        }

        Game.Gameplay.GameplayDirector gameplayDirector = _zombieStateMachine.Owner != null ? _zombieStateMachine.Owner.GameplayDirector : null;
        // A missing director, or a dead or missing player, sends the zombie to Alerted.
        if (gameplayDirector == null || gameplayDirector.Player == null || gameplayDirector.Player.IsAlive == false)
        {
            return AIStateType.Alerted;
        }

        if (_zombieStateMachine.VisualThreat.type == AITargetType.Visual_Player && !m_PlayerTarget.IsHidden)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.VisualThreat);
            return AIStateType.Pursuit;
        }

        // Checked only after the visual case, so a visible player wins over a sound.
        if (_zombieStateMachine.AudioThreat.type == AITargetType.Audio ||
            _zombieStateMachine.targetType == AITargetType.Audio)
        {
            _zombieStateMachine.SetTarget(_zombieStateMachine.AudioThreat);
            return AIStateType.Alerted;
        }

        // m_TauntTimeLeft is zero or less here, so any positive level time restarts movement
        // toward a waypoint.
        if (Time.timeSinceLevelLoad > m_TauntTimeLeft)
        {
            _zombieStateMachine.navAgent.SetDestination(_zombieStateMachine.GetWaypointPosition(false));
            _zombieStateMachine.navAgent.isStopped = false;

            return AIStateType.Alerted;
        }

        return AIStateType.Taunt;
    }
}
