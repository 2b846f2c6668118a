/*
 * Editor-only marker for a patrol point: it draws a translucent yellow sphere of radius 0.2 at its
 * position, and an opaque sphere of radius 0.3 while it is selected.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIPatrolWaypoint : BaseBehaviour
    {
        private const float RADIUS = 0.2f;

        #region Unity's Methods

        private void OnDrawGizmos()
        {
            Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 0.7f);
            Gizmos.DrawSphere(this.transform.position, RADIUS);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 1.0f);
            Gizmos.DrawSphere(this.transform.position, 0.3f);
        }

        #endregion
    }
}
