/*
 * Drives a navmesh NPC through spawn, respawn, despawn and kill, handling health, body parts,
 * ragdoll and a looping sound. OnInitialized gathers child body parts, drag points, an optional
 * dragger and the script manager. It also turns off automatic off-mesh link traversal, so OnUpdate
 * starts a coroutine whenever the agent stands on a link. That coroutine interacts with a closed
 * openable object on the link before traversing it. The shared coroutine field stops a second
 * traversal from starting until the first clears it.
 */
using Game.Gameplay.AI;
using Game.Gameplay;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

namespace Game.Gameplay
{
	public class NPC : Agent
	{
		public ENPCType Type { get { return m_NPCType; } }
		public bool IsScriptRunning { get { return m_ScriptManager != null && m_ScriptManager.IsRunning; } }
		public int PreCacheAmount { get { return m_PreCacheAmount; } }
		public DragPoint[] DragPoints { get; private set; }
		public override float Speed
		{
			get
			{
				// A stopped agent reports zero, even though its configured speed is kept.
				return ( NavMeshAgent.isStopped ) ? 0f : NavMeshAgent.speed;
			}
		}
		
		public void StartDragClosestNPC( DragPoint.EDragPoint dragType )
		{
			if ( m_Dragger == null )
			{
				return;
			}

			m_Dragger.StartDragClosestNPC( dragType );
		}
		
		public void StopDragNPC()
		{
			if ( m_Dragger == null )
			{
				return;
			}

			m_Dragger.StopDrag();
		}

		public DragPoint GetDragPoint( DragPoint.EDragPoint type )
		{
			// Returns the first drag point of the requested type in child order, or null if none
			// matches.
			for ( int i = 0; i < DragPoints.SafeLength(); ++i )
			{
				DragPoint point = DragPoints[ i ];
				
				if ( point == null )
				{
					continue;
				}

				if ( point.Type == type )
				{
					return point;
				}
			}

			return null;
		}

		public override float Health { get { return m_Health; } }

		[SerializeField] private float m_MaxHealth = 1f;
		[SerializeField] private ENPCType m_NPCType;
		[SerializeField] private GameplayEffect m_HitEffect;
		[SerializeField] private AudioClip m_LoopSound;
		[SerializeField] private int m_PreCacheAmount = 1;
		
		private float m_Health;
		private float m_EffectTime;
		private Coroutine m_OffMeshLinkCoroutine;
		
		private Bodypart[] m_BodyParts;
		private AIScriptCommandManager m_ScriptManager;
		private RigidbodyDragger m_Dragger;

		protected override void OnInitialized()
		{
			base.OnInitialized();

			// Only active children are collected, since includeInactive is false, so parts that
			// are enabled later are not initialized.
			m_BodyParts = GetComponentsInChildren<Bodypart>( false );
			m_ScriptManager = GetComponent<AIScriptCommandManager>();
			DragPoints = GetComponentsInChildren<DragPoint>( false );
			
			m_Dragger = GetComponentInChildren<RigidbodyDragger>( false );
			
			InitializeBodyParts();
			
			// We use our own logic here
			NavMeshAgent.autoTraverseOffMeshLink = false;
			NavMeshAgent.updatePosition = true;
			NavMeshAgent.updateRotation = true;
		}

		protected override void OnSpawn( SpawnPoint spawnPoint )
		{
			base.OnSpawn( spawnPoint );

			TeleportTo( spawnPoint.Position );
			StartLoopSound();
		}

		protected override void OnRespawn( SpawnPoint spawnPoint )
		{
			base.OnRespawn( spawnPoint );

			// A respawn restores body parts and health but, unlike OnSpawn, does not start the
			// loop sound again.
			ResetBodyparts();
			RefillHealth();
			TeleportTo( spawnPoint.Position );
		}
		
		protected override void OnDespawn()
		{
			base.OnDespawn();

			ResetBodyparts();
			StopLoopSound();
		}
		
		protected override void OnUpdate()
		{
			base.OnUpdate();
			
			if ( NavMeshAgent == null )
			{
				return;
			}
			
			if ( !NavMeshAgent.isOnOffMeshLink )
			{
				return;
			}

			// A running traversal is left alone; the coroutine clears the field itself, so
			// OnUpdate checks it every frame.
			if ( m_OffMeshLinkCoroutine != null )
			{
				return;
			}
			
			m_OffMeshLinkCoroutine = StartCoroutine( TraverseOffMeshLink_Coroutine() );
		}

		protected override void ResetAgent()
		{
			base.ResetAgent();

			DisableRagdoll();
			RefillHealth();
		}

		private void OnCollisionEnter( Collision collision )
		{
			if ( !collision.collider.CompareTag( "Weapon" ) )
			{
				return;
			}
			
			collision.collider.GetComponent<NPCChainSaw>().StartEffect();
		}

		private void OnCollisionExit( Collision collision )
		{
			if ( !collision.collider.CompareTag( "Weapon" ) )
			{
				return;
			}
			
			collision.collider.GetComponent<NPCChainSaw>().StopEffect();
		}

		protected override void OnKill( bool useRagdoll , bool removeBodyparts )
		{
			base.OnKill( useRagdoll , removeBodyparts );

			// Health is set to zero on every kill. Without a ragdoll only the Animator's Dead flag
			// is set, and body parts are separated only when the ragdoll is enabled.
			m_Health = 0f;
			
			if ( !useRagdoll )
			{
				Animator.SetBool( "Dead" , true );

				return;
			}
			
			EnableRagdoll();

			if ( removeBodyparts )
			{
				SeparateBodyParts();
			}
		}
		
		private void OnAnimatorIK( int layerIndex )
		{
			if ( Animator == null )
			{
				return;
			}
			
			Animator.SetIKPositionWeight( AvatarIKGoal.LeftHand , 1f );
			Animator.SetIKPositionWeight( AvatarIKGoal.RightHand , 1f );
			
			// Both hand targets share one point half a unit forward and half a unit up from the
			// NPC, measured along world axes rather than the NPC's facing.
			Vector3 handPos = Position + Vector3.forward * 0.5f + Vector3.up * 0.5f;
			Animator.SetIKPosition( AvatarIKGoal.LeftHand , handPos );
			Animator.SetIKPosition( AvatarIKGoal.RightHand , handPos );
		}

		private void RefillHealth()
		{
			m_Health = m_MaxHealth;
		}

		private void TeleportTo( Vector3 position )
		{
			NavMeshHit hit;

			// Searches within 1.5 units in the agent's own areas. For a spawn point 2 units above
			// the mesh no hit is found, and the method returns without moving the NPC.
			if ( !NavMesh.SamplePosition( position , out hit , 1.5f , NavMeshAgent.areaMask ) )
			{
				return;
			}

			NavMeshAgent.Warp( hit.position );
			
			// The transform is set as well as the agent warped, so both end up at the same sampled
			// point.
			transform.position = hit.position;
			
			// Need to reset the agent to have it working again
			NavMeshAgent.enabled = false;
			NavMeshAgent.enabled = true;
		}

		private IEnumerator TraverseOffMeshLink_Coroutine()
		{
			// The link data is captured once, before any interaction, and then passed on to the
			// traversal.
			OffMeshLinkData data = NavMeshAgent.currentOffMeshLinkData;
				
			// The openable object is looked up in the link's children, and this search also
			// includes the link object itself.
			OpenableInteractiveObject io = data.offMeshLink == null ? null : data.offMeshLink.GetComponentInChildren<OpenableInteractiveObject>();

			// The field is cleared a frame later, once OnUpdate has stored this coroutine in it.
			if ( io == null || !io.IsUsableByAI )
			{
				yield return null;
				m_OffMeshLinkCoroutine = null;
				yield break;
			}
			
			// Open it if it is closed; give up if the interaction fails
			if ( io.IsOpen )
			{
				// An open door is traversed here, once.
				yield return TraverseOffMeshLink( data );
				yield break;
			}
			else if ( !io.Interact( this ) )
			{
				yield return null;
				m_OffMeshLinkCoroutine = null;
				yield break;
			}
			
			yield return TraverseOffMeshLink( data );
		}
		
		private IEnumerator TraverseOffMeshLink( OffMeshLinkData data )
		{
			yield return AIUtils.TraverseOffMeshLink( this, data );
			// Clearing the field here lets OnUpdate start a new traversal at the next link.
			m_OffMeshLinkCoroutine = null;
		}
		
		private void InitializeBodyParts()
		{
			int count = m_BodyParts.SafeLength();
			
			while ( count-- > 0 )
			{
				Bodypart part = m_BodyParts[ count ];
				
				if ( part == null )
				{
					continue;
				}
				
				part.Initialize( this );
			}
		}
		
		private void SeparateBodyParts()
		{
			int count = m_BodyParts.SafeLength();
			
			while ( count-- > 0 )
			{
				// Only parts that are SeparableBodypart are detached; all other body parts stay
				// attached.
				SeparableBodypart part = m_BodyParts[ count ] as SeparableBodypart;
				
				if ( part == null )
				{
					continue;
				}
				
				part.Separate();
			}
		}

		private void ResetBodyparts()
		{
			foreach ( Bodypart entry in m_BodyParts )
			{
				entry.ResetToDefault();
			}
		}

		private void StartLoopSound()
		{
			if ( Audio == null )
			{
				return;
			}

			if ( m_LoopSound == null )
			{
				return;
			}
			
			Audio.PlayClip( m_LoopSound , true );
		}
		
		private void StopLoopSound()
		{
			if ( Audio == null )
			{
				return;
			}

			// Looping is turned off and the clip cleared before stopping, so the source no longer
			// holds the loop sound.
			Audio.loop = false;
			Audio.clip = null;
			Audio.Stop();
		}
	}
}
