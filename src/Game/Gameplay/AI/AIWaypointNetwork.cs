using UnityEngine;

namespace Game.Gameplay.AI
{
	/// <summary>
	/// Factory to create waypoint networks in the editor and to be able to later access
	/// them through code.
	/// </summary>
	public class AIWaypointNetwork : HDK_AIWaypointNetwork
	{
        # region unity methods

        /// <summary>
        /// Waypoints are collected in Start, so they are not in the list before then.
        /// </summary>
        private void Start ()
		{
		    CollectWaypoints ();
		}

		#endregion

		# region Protected methods

		/// <summary>
		/// Traverses all the child WaypointNetwork objects and collects all
		/// the waypoints inside them.
		/// </summary>
		private void CollectWaypoints ()
		{
		    // Only active child waypoints are collected, in hierarchy order; nothing clears the
		    // list first, so a second call would add duplicates.
		    AIPatrolWaypoint[] waypoints = GetComponentsInChildren<AIPatrolWaypoint> (false);

		    for (int i = 0; i < waypoints.Length; i++)
		    {
                Waypoints.Add(waypoints[i].transform);
		    }
		}

        # endregion
    }
}
