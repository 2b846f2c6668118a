/*
 * A scary object that pushes each configured object when it is activated. A HangingNoiseMakingItem
 * on the object is forced to activate, and a rigidbody on it gets an impulse toward its force
 * point. Kinematic bodies are first switched to dynamic with gravity. Gizmos show each force point
 * and the direction of the push.
 */
using UnityEngine;

namespace Game.Gameplay
{
	public class PhysicalScaryObject : ScaryObject
	{
		public override bool IsRunning { get { return false; } }

		[System.Serializable]
		public class ObjectData
		{
			public GameObject GameObject;
			public Transform ForcePoint;
			public float Force;
		}

		[SerializeField] private ObjectData[] Data;

		protected override void OnActivate( Collider playerCollider )
		{
			base.OnActivate( playerCollider );
			
			// Entries are handled in array order, and a single object may get both the scripted
			// activation and a physical push.
			foreach ( ObjectData data in Data )
			{
				AddForce( data , playerCollider );
			}
		}

		private void AddForce( ObjectData data , Collider playerCollider )
		{
			if ( data.GameObject == null )
			{
				return;
			}

			// Check if it uses a script that we can activate
			HangingNoiseMakingItem item = data.GameObject.GetComponent<HangingNoiseMakingItem>();

			if ( item != null )
			{
				item.ForceActivation( playerCollider );
			}
			
			// Additionally it may be possible to add physical forces
			Rigidbody body = data.GameObject.GetComponent<Rigidbody>();
			
			// Without a force point there is no direction to push in.
			if ( body == null || data.ForcePoint == null )
			{
				return;
			}

			if ( body.isKinematic )
			{
				body.isKinematic = false;
				body.useGravity = true;
			}

			// The direction is normalized, so distance has no effect: a force point 3 units away
			// with a Force of 4 gives an impulse of length 4.
			Vector3 direction = ( data.ForcePoint.position - data.GameObject.transform.position ).normalized * data.Force;
			body.AddForce( direction, ForceMode.Impulse );
		}

		private void OnDrawGizmos()
		{
			for ( int i = 0; i < Data.SafeLength(); ++i )
			{
				ObjectData data = Data[ i ];

				if ( data.ForcePoint == null )
				{
					return;
				}

				GizmoUtils.DrawWireSphere( data.ForcePoint.position , 0.1f , Color.red );

				if ( data.GameObject == null )
				{
					return;
				}

				GizmoUtils.DrawArrowForGizmo( data.GameObject.transform.position , data.ForcePoint.position - data.GameObject.transform.position , 0.25f , 20f );
			}
		}
	}
}
