/*
 * Linear search for the NPC nearest to a given agent in the director's NPC list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Gameplay
{
    public static class AgentUtils
    {
        /// <summary>
        /// Returns null when the list is empty or holds only the agent itself; the agent is skipped
        /// by reference. On equal distances the earlier entry wins, because the comparison is
        /// strictly less-than.
        /// </summary>
        public static NPC GetClosestNPC(Agent agent)
        {
            float closestDistance = float.MaxValue;
            List<NPC> npcs = agent.GameplayDirector.NPCs;
            NPC closest = null;
            for (int i = 0, count = npcs.SafeCount(); i < count; i++)
            {
                NPC npc = npcs[i];
                if (npc == agent)
                {
                    continue;
                }
                float distance = Vector3.Distance(agent.Position, npc.Position);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closest = npc;
                }
            }
            return closest;
        }
    }
}
