/*
 * Marks where the player can spawn, drawn in the editor with a blue gizmo.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class PlayerSpawnPoint : AgentSpawnPoint
    {
        protected override Color GetGizmoColor()
        {
            return Color.blue;
        }
    }
}
