/*
 * Switches child rigidbodies between kinematic and physics-driven to turn a ragdoll on and off.
 * Whenever the ragdoll is disabled, the local pose captured at initialization is put back.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class Ragdoll : AgentComponent
    {

        public Rigidbody[] Rigidbodies { get; private set; }

        private Vector3 m_OrgPos;
        private Quaternion m_OrgRotation;

        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);

            // Saved so that disabling can undo any drift left by the simulation.
            m_OrgPos = transform.localPosition;
            m_OrgRotation = transform.localRotation;

            // Includes rigidbodies on inactive children.
            Rigidbodies = GetComponentsInChildren<Rigidbody>(true);
        }

        public void EnableRagdoll(bool enable)
        {
            for (int i = 0, iMax = Rigidbodies.SafeLength(); i < iMax; ++i)
            {
                var rb = Rigidbodies[i];
                // Null entries are skipped.
                if (rb == null)
                {
                    continue;
                }

                rb.isKinematic = !enable;
            }

            // Only on disable; enabling leaves the transform where it is.
            if (!enable)
            {
                transform.localPosition = m_OrgPos;
                transform.localRotation = m_OrgRotation;
            }

        }

    }
}
