/*
 * Scary object that, when activated by the player's collider, spawns one NPC per non-null spawn
 * point through the director's spawn manager and remembers those NPCs. It counts as running while
 * it is not expired and at least one of its NPCs still reports a running script. Once none does,
 * reading IsRunning deactivates the object, which empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Gameplay
{
    public class AIScriptScaryObject : ScaryObject
    {
        [SerializeField] private NPCSpawnPoint[] m_Spawnpoints;
        private List<NPC> m_SpawnedNPCs = new List<NPC>(4);
        public override bool IsRunning
        {
            get { return GetIsRunning(); }
        }
        protected override void OnActivate(Collider playerCollider)
        {
            base.OnActivate(playerCollider);
            // Emptied before spawning so a repeated activation only tracks the NPCs from this
            // activation.
            m_SpawnedNPCs.Clear();
            for (int i = 0, length = m_Spawnpoints.SafeLength(); i < length; i++)
            {
                NPCSpawnPoint spawnPoint = m_Spawnpoints[i];
                if (spawnPoint == null)
                {
                    continue;
                }
                NPC npc = GameplayDirector.SpawnManager.SpawnNPC(spawnPoint);
                m_SpawnedNPCs.Add(npc);
            }
        }
        protected override void OnDeactivate()
        {
            base.OnDeactivate();
            m_SpawnedNPCs.Clear();
        }
        private bool GetIsRunning()
        {
            if (IsExpired)
            {
                return false;
            }
            if (m_SpawnedNPCs.Count == 0)
            {
                return false;
            }
            // Walks the list from the end and stops at the first NPC with a running script.
            // Reaching the start means every script has finished, so this getter deactivates the
            // object as a side effect.
            int index = m_SpawnedNPCs.Count;
            while (index-- > 0)
            {
                if (m_SpawnedNPCs[index].IsScriptRunning)
                {
                    return true;
                }
            }
            Deactivate();
            return false;
        }
    }
}
