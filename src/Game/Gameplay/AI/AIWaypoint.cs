using UnityEngine;

namespace Game.Gameplay.AI
{
    /// <summary>
    /// Marker for a waypoint, drawn as a green sphere in the editor; a larger opaque sphere shows
    /// it is selected.
    /// </summary>
    public class AIWaypoint : BaseBehaviour
	{
        /// <summary>
        /// Change the Waypoint's gizmo drawing so we can differentiate them when working with
        /// NavMesh agents.
        /// </summary>
        # region Constants

        private const float RADIUS = 0.2f;

        # endregion

        # region unity methods

        private void OnDrawGizmos()
        {
            // Draw a standard sphere
            Gizmos.color = ColorUtils.GetColor(0f, 255f, 0f, 0.7f);
            Gizmos.DrawSphere(transform.position, RADIUS);
        }

        private void OnDrawGizmosSelected()
        {
            // Draw a standard sphere
            Gizmos.color = ColorUtils.GetColor(0f, 255f, 0f, 1f);
            // Selected waypoints are drawn 0.1 larger than the base radius.
            Gizmos.DrawSphere(transform.position, AIWaypoint.RADIUS + 0.1f);
        }

        # endregion
    }
}
