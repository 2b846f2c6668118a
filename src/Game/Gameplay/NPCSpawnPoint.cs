/*
 * An agent spawn point that carries an NPC type and a list of AI script commands, and draws itself
 * in orange. When selected, it draws arrows from its position to each child AIWaypoint and to the
 * destination of each AddForce command.
 */
using Game.Gameplay.AI;
using UnityEngine;

namespace Game.Gameplay
{
	public class NPCSpawnPoint : AgentSpawnPoint
	{
		public ENPCType Type { get { return m_NPCType; } }
		public AIScriptCommandData[] Commands { get { return m_ScriptData.Data; } }
		
		protected override Color GetGizmoColor()
		{
			return ColorUtils.GetColor( 255f , 128f , 0 , 1f );
		}

		private void OnDrawGizmosSelected()
		{
			Gizmos.color = GetGizmoColor();
			Gizmos.DrawSphere( transform.position , GizmoRadius * 1.5f );
			
			// Waypoint Connections
			AIWaypoint[] connections = GetComponentsInChildren<AIWaypoint>();
			
			for ( int i = 0; i < connections.SafeLength(); ++i )
			{
				AIWaypoint connection = connections[ i ];
				
				// The child search also returns this object itself, so it is skipped to avoid a
				// zero-length arrow.
				if ( connection == this )
				{
					continue;
				}

				GizmoUtils.DrawArrowForGizmo( Position , connection.Position - Position , 0.25f , 20f );
			}
			
			// Interactive Object Connections
			for ( int i = 0; i < Commands.SafeLength(); ++i )
			{
				AIScriptCommandData command = Commands[ i ];

				// Only AddForce commands that have a destination get a red marker and an arrow;
				// all other commands are passed over.
				if ( command.Type != ECommandType.AddForce )
				{
					continue;
				}

				Transform destination = command.Destination;
				
				if ( destination == null )
				{
					continue;
				}
				
				GizmoUtils.DrawWireSphere( destination.position, 0.1f, Color.red );
				GizmoUtils.DrawArrowForGizmo( transform.position , destination.position - transform.position , 0.25f , 20f );
			}
		}
		
		[SerializeField]
		private ENPCType m_NPCType;

		[SerializeField]
		private AIScriptDataList m_ScriptData;
	}
}
