/*
 * Base for spawn markers that shows them in the editor. It draws a sphere whose colour and radius
 * subclasses may override, plus a white arrow along Forward. When the marker is selected, the
 * sphere is drawn 1.5 times larger.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public abstract class SpawnPoint : BaseBehaviour
    {
        private const float RADIUS = 0.2f;

        protected virtual float GizmoRadius => RADIUS;

        protected virtual Color GetGizmoColor()
        {
            return Color.white;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = GetGizmoColor();
            Gizmos.DrawSphere(transform.position, GizmoRadius);

            Gizmos.color = Color.white;
            GizmoUtils.DrawArrowForGizmo(Position, Forward * 0.5f, 0.25f, 20f);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = GetGizmoColor();
            Gizmos.DrawSphere(transform.position, GizmoRadius * 1.5f);
        }
    }
}
