/*
 * Kills an enemy standing inside the box trigger when a chosen interactive object is activated,
 * unless that object is an openable one that is currently open. The trigger callbacks track which
 * enemy is inside. Initialize must run before activations are seen, because it subscribes to the
 * activation message.
 */
using UnityEngine;

namespace Game.Gameplay
{
	[RequireComponent( typeof( BoxCollider ) )]
	public class KillZone : BaseBehaviour, IGameplayObject
	{
		[SerializeField]
		private InteractiveObject m_Activator;

		private GameplayDirector m_Director;
		/// <summary>
		/// Holds only the last enemy to enter, and any enemy leaving clears it, even if another
		/// enemy is still inside.
		/// </summary>
		private Enemy m_EnemyInside;
		private bool m_IsInitialized;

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
			
			Messages.Subscribe( MessageID.InteractiveObject.Activated, this, OnInteractiveObjectActivated );
			
			m_IsInitialized = true;
		}
		
		void IGameplayObject.Deinitialize()
		{

		}
		
		void IGameplayObject.Reset()
		{
			// No reset needed here
		}

		private void OnTriggerEnter( Collider other )
		{
			Enemy enemy = other.GetComponentInParent<Enemy>();
			
			if ( enemy == null )
			{
				return;
			}

			m_EnemyInside = enemy;
		}
		
		private void OnTriggerExit( Collider other )
		{
			Enemy enemy = other.GetComponentInParent<Enemy>();
			
			if ( enemy == null )
			{
				return;
			}

			m_EnemyInside = null;
		}

		private void OnInteractiveObjectActivated( object sender , object data )
		{
			InteractiveObject io = sender as InteractiveObject;
			
			if ( io == null )
			{
				return;
			}

			if ( io != m_Activator )
			{
				return;
			}

			OpenableInteractiveObject oio = m_Activator as OpenableInteractiveObject;
			
			// An open activator does nothing; only a closed activator or one that cannot be opened
			// kills the enemy inside.
			if ( oio != null && oio.IsOpen )
			{
				return;
			}

			if ( m_EnemyInside != null )
			{
				m_EnemyInside.Kill();
			}
		}
		
		private void OnDrawGizmos()
		{
			BoxCollider collider = GetComponent<BoxCollider>();
			
			Gizmos.color = new Color( 255f , 0f , 0f, 0.25f );
			// The matrix carries position, rotation and scale, so the cube matches the collider's
			// local center and size.
			Gizmos.matrix = Matrix4x4.TRS( transform.position, transform.rotation, transform.lossyScale );
			Gizmos.DrawCube( collider.center, collider.size );
		}
	}
}
