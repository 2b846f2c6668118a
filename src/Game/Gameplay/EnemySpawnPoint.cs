/*
 * Agent spawn point whose gizmo is drawn red to mark enemy spawns.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class EnemySpawnPoint : AgentSpawnPoint
    {
        protected override Color GetGizmoColor()
        {
            return Color.red;
        }
    }
}
