/*
 * A trigger item that plays a sound and sends a noise message when the player enters it, and
 * pushes an attached rigidbody along the player's facing. Initialize stores the director, the
 * rigidbody and the starting pose, and Reset restores that pose. A reactivation delay throttles
 * repeated noises. Subclasses extend it through the virtual hooks and IsFinished.
 */
using UnityEngine;

namespace Game.Gameplay
{
	[RequireComponent( typeof( Collider ) )]
	public class NoiseMakingItem : BaseBehaviour , IAttractivePoint , IGameplayObject
	{
		/// <summary>
		/// When a subclass returns true here, trigger entry is ignored.
		/// </summary>
		public virtual bool IsFinished { get { return false; } }

		[SerializeField] private float m_ReactivationDelay = 2f;
		[SerializeField] private AudioClip m_Sound;
		[SerializeField] private float m_Force = 5f;
		protected Rigidbody m_Rigidbody;
		protected GameplayDirector m_Director;

		protected Vector3 m_PositionBackup;
		protected Quaternion m_RotationBackup;

		private float m_NextActivationTime;
		private bool m_IsInitialized;
		
		protected virtual void OnReset()
		{
			transform.position = m_PositionBackup;
			transform.rotation = m_RotationBackup;
		}
		
		protected virtual void OnInitialized()
		{

		}
		
		protected virtual void OnPlayerTriggerEnter( Collider playerCollider )
		{
			MakeNoise();

			// Optionally we have a rigidbody set up, we use it for physics interaction if possible
			if ( m_Rigidbody == null )
			{
				return;
			}
			
			Vector3 forceDir = playerCollider.transform.forward;
			// With the default force of 5 in impulse mode, a 1 kg body gains a velocity of 5 units
			// per second along the player's forward axis.
			m_Rigidbody.AddForce( forceDir * m_Force , ForceMode.Impulse );
		}

		private void OnTriggerEnter( Collider other )
		{
			if ( IsFinished )
			{
				return;
			}
			
			if ( !other.CompareTag( "Player" ) )
			{
				return;
			}

			OnPlayerTriggerEnter( other );
		}
		
		Transform IAttractivePoint.Transform
		{
			get { return transform; }
		}

		bool IGameplayObject.IsInitialized
		{
			get { return m_IsInitialized; }
		}

		GameplayDirector IGameplayObject.GameplayDirector
		{
			get { return m_Director; }
		}

		void IGameplayObject.Initialize( GameplayDirector director )
		{
			m_Director = director;
			m_IsInitialized = true;
			m_Rigidbody = GetComponent<Rigidbody>();
			m_PositionBackup = Position;
			m_RotationBackup = transform.rotation;
			
			OnInitialized();
		}
		
		void IGameplayObject.Deinitialize()
		{

		}
		
		void IGameplayObject.Reset()
		{
			OnReset();
		}
		
		protected void MakeNoise()
		{
			if ( m_Sound == null )
			{
				return;
			}
			
			// Times come from Time.timeSinceLevelLoad. With the 2 second default, a noise at 10 s
			// blocks another noise until 12 s.
			if ( m_NextActivationTime > Time.timeSinceLevelLoad )
			{
				return;
			}
			
			// The cooldown starts only after a sound is actually played, so while the game is not
			// running it is left unchanged.
			if ( !m_Director.IsGameRunning )
			{
				return;
			}
			
			m_Director.AudioManager.Noises.PlayOneShot( m_Sound );
			
			SetNextActivationTime();
			
			ReportNoise();
		}

		protected void SetNextActivationTime()
		{
			m_NextActivationTime = Time.timeSinceLevelLoad + m_ReactivationDelay;
		}
		
		protected void ReportNoise()
		{
			Messages.Send( MessageID.Noise.Appeared , this , null );
		}
	}
}
