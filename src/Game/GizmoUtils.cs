using UnityEngine;

namespace Game
{
    /// <summary>
    /// Editor drawing helpers for OnDrawGizmos.
    /// </summary>
    public static class GizmoUtils
    {
        /// <summary>
        /// A line from pos along direction, with two head strokes of headLength at its end, each
        /// headAngle degrees off the line.
        /// </summary>
        public static void DrawArrowForGizmo(Vector3 pos, Vector3 direction, float headLength, float headAngle)
        {
            Vector3 end = pos + direction;
            Gizmos.DrawLine(pos, end);
            if (direction == Vector3.zero)
            {
                return;
            }

            Quaternion look = Quaternion.LookRotation(direction);
            Gizmos.DrawLine(end, end + look * Quaternion.Euler(0f, 180f + headAngle, 0f) * Vector3.forward * headLength);
            Gizmos.DrawLine(end, end + look * Quaternion.Euler(0f, 180f - headAngle, 0f) * Vector3.forward * headLength);
        }

        public static void DrawWireSphere(Vector3 center, float radius, Color color)
        {
            Gizmos.color = color;
            Gizmos.DrawWireSphere(center, radius);
        }
    }
}
