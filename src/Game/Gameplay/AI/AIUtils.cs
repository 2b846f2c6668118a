/*
 * Coroutine that moves a nav mesh agent across an off-mesh link by hand and then completes the
 * link, advancing one step per frame when run by a coroutine runner. Automatic rotation is
 * switched off while the agent is steered and switched back on at both exits that follow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Gameplay.AI
{
    public static class AIUtils
    {
        #region public methods

        public static IEnumerator TraverseOffMeshLink(Agent agent, OffMeshLinkData data)
        {
            if (agent == null)
            {
                yield break;
            }

            if (agent.NavMeshAgent == null)
            {
                yield break;
            }

            NavMeshAgent meshAgent = agent.NavMeshAgent;
            Vector3 direction = data.endPos - meshAgent.transform.position;

            float distance = direction.magnitude;
            // Speed falls back to 2 when the agent's speed is zero or negative, so the time
            // estimate never divides by zero.
            float speed = meshAgent.speed <= 0f ? 2f : meshAgent.speed;
            // Example: a 4 m link at speed 2 gives an estimated 2 s.
            float time = speed <= 0f ? 0f : distance / speed;
            // Turned off so the agent does not overwrite the rotation set by hand.
            meshAgent.updateRotation = false;

            // Rotate the NPC towards the off-mesh start point
            if (direction.normalized.magnitude > 0)
            {
                var lookRotation = Quaternion.LookRotation(direction.normalized);
                // A 360 degree step snaps straight to the look rotation. The direction keeps its
                // vertical part, so the NPC tilts on links that change height.
                meshAgent.transform.rotation = Quaternion.RotateTowards(meshAgent.transform.rotation, lookRotation, 360);
            }

            // Traverse
            while (distance > 0.1f || time > 0f)
            {
                // The loop runs until the agent is within 0.1 m and the estimated time has run
                // out. Leaving the link ends it early, without snapping to the end point.
                if (!meshAgent.isOnOffMeshLink)
                {
                    meshAgent.updateRotation = true;
                    yield break;
                }

                direction = data.endPos - meshAgent.transform.position;
                meshAgent.transform.position += direction.normalized * speed * Time.deltaTime;

                // Rotate the NPC towards the off-mesh end point
                if (direction.normalized.magnitude > 0f)
                {
                    var lookRotation = Quaternion.LookRotation(direction.normalized);
                    meshAgent.transform.rotation = Quaternion.RotateTowards(meshAgent.transform.rotation, lookRotation, 360);
                }

                distance = Vector3.Distance(meshAgent.transform.position, data.endPos);
                time -= Time.deltaTime;

                yield return null;
            }

            // Finalize traversal
            meshAgent.transform.position = data.endPos;
            meshAgent.updateRotation = true;
            // The position has already been snapped to the link end; the link is completed only on
            // an enabled agent.
            if (meshAgent.enabled)
            {
                meshAgent.CompleteOffMeshLink();
            }
        }
        #endregion
    }
}
