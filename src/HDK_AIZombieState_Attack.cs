/*
 * Drives the zombie's attack on the player. Entering the state sets attack values on the shared
 * zombie state machine and starts a coroutine that paralyzes the player, plays the enemy's attack,
 * and after _killTime kills the player. Leaving the state stops that coroutine if it is still
 * pending and sets attackType back to 0. Each OnUpdate turns the zombie toward the player and
 * keeps the state while the player lives, while OnAnimatorIKUpdated blends the head look-at
 * weight.
 */
using System;
using System.Collections;
using UnityEngine;

public class HDK_AIZombieState_Attack : HDK_AIZombieState
{
	[SerializeField, Range(0f, 10f)]
	private float _speed;

	[SerializeField]
	private float _stoppingDistance = 1f;
	
	[SerializeField, Range(0f, 1f)]
	private float _lookAtWeight = 0.7f;
	
	[SerializeField, Range(0f, 90f)]
	private float _lookAtAngleThreshold = 15f;
	
	/// <summary>
	/// Eased toward _lookAtWeight or 0 on each IK pass; reset to 0 on entry so the look-at fades in
	/// from nothing.
	/// </summary>
	private float _currentLookAtWeight;
	
	[SerializeField]
	private float _slerpSpeed = 5f;
	
	[SerializeField]
	private float _killTime = 0.5f;
	
	/// <summary>
	/// Handle of the pending kill coroutine, cleared when it finishes or when the state exits, so
	/// OnExitState only stops one that is still running.
	/// </summary>
	private Coroutine m_KillCoroutine;
	
	public override AIStateType GetStateType()
	{
		return AIStateType.Attack;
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
		_zombieStateMachine.speed = _speed;
		
		_currentLookAtWeight = 0f;
		
		// attackType 1 is set on entry, and OnExitState writes 0 back through the same helper.
		SetAttackAnim(1);
		m_KillCoroutine = this.StartCoroutine(this.KillPlayer_Coroutine(_killTime));
	}

	private IEnumerator KillPlayer_Coroutine(float delay = 0.5f)
	{
		Owner.GameplayDirector.Player.Paralyze(Owner as Game.Gameplay.Enemy);
		(_zombieStateMachine.Owner as Game.Gameplay.Enemy).Attack();
		// Gives the paralyzed player a _killTime window; if the state is left first, OnExitState
		// stops the coroutine and KillPlayer never runs.
		yield return new WaitForSeconds(delay);
		KillPlayer();
		m_KillCoroutine = null;
	}
	
	public override void OnExitState()
	{
		if(m_KillCoroutine != null)
		{
			this.StopCoroutine(m_KillCoroutine);
			m_KillCoroutine = null;
		}
		
		SetAttackAnim(0);
	}
	
	public override AIStateType OnUpdate()
	{
		if(!Owner.IsAlive)
		{
			return AIStateType.Dead;
		}
		
		Game.Gameplay.Player player = Owner.GameplayDirector.Player;
		if(player == null)
		{
			return AIStateType.Alerted;
		}
		
		if(!_zombieStateMachine.useRootRotation)
		{
			var lookPos = player.Position;
			// Flattening the height keeps the turn around the vertical axis only.
			lookPos.y = _zombieStateMachine.transform.position.y;
			var rotation = Quaternion.LookRotation(lookPos - _zombieStateMachine.transform.position);
			// With _slerpSpeed 5 and a 0.02 s frame, each update closes 10% of the remaining
			// angle.
			_zombieStateMachine.transform.rotation = Quaternion.Slerp(_zombieStateMachine.transform.rotation, rotation, Time.deltaTime * _slerpSpeed);
		}
		
		if(player.IsAlive)
		{
			return AIStateType.Attack;
		}
		else
		{
			return AIStateType.Alerted;
		}
	}
	
	public override void OnAnimatorIKUpdated()
	{
		if(_zombieStateMachine == null)
		{
			return;
		}
		
		// Within _lookAtAngleThreshold degrees of forward the head aims one unit above the target
		// and the weight eases toward _lookAtWeight; otherwise it eases back to 0.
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



	private void SetAttackAnim(int param)
	{
		_zombieStateMachine.attackType = param;
	}
	private void KillPlayer()
	{
		Game.Gameplay.Player player = _zombieStateMachine.Owner.GameplayDirector.Player;
		// Damage equal to the player's current health is applied in a single call.
		player.TakeDamage(player.Health);
	}
}
