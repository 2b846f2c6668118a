/*
 * Swaps a body part between its attached and its separated look and lets its physics joint break
 * on separation. Separate hides one set of objects, shows the other, drops the joint's break force
 * to 1 and fires the effects. OnReset restores the visibility and the stored local pose. It also
 * rebuilds the joint if it is gone and makes it unbreakable again.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class SeparableBodypart : Bodypart
    {
        [SerializeField]
        private GameObject[] ToHide;
        [SerializeField]
        private GameObject[] ToShow;
        [SerializeField]
        GameplayEffect[] Effects;

        private Rigidbody m_ConnectedBody;
        private CharacterJoint m_CharacterJoint;
        private Vector3 m_OriginalPosition;
        private Quaternion m_OriginalRotation;

        public void Separate()
        {
            Activate(ToHide, false);
            Activate(ToShow, true);
            // A break force of 1 lets the joint break under almost any force acting on it.
            SetJointBreakForce(1f);
            ActivateEffects();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_CharacterJoint = GetComponent<CharacterJoint>();
            // The connected body is kept so OnReset can reconnect a newly added joint after a
            // broken one is gone.
            m_ConnectedBody = m_CharacterJoint.connectedBody;
            m_OriginalPosition = transform.localPosition;
            m_OriginalRotation = transform.localRotation;
        }

        protected override void OnReset()
        {
            base.OnReset();
            
            Activate(ToHide, true);
            Activate(ToShow, false);

            // The original pose comes back first, so a rebuilt joint anchors the part there.
            transform.localPosition = m_OriginalPosition;
            transform.localRotation = m_OriginalRotation;

            // Unity destroys a joint once it breaks, so the reference compares equal to null and a
            // fresh joint is added and reconnected.
            if (m_CharacterJoint == null)
            {
                m_CharacterJoint = gameObject.AddComponent<CharacterJoint>();
                m_CharacterJoint.connectedBody = m_ConnectedBody;
            }

            // Infinite break force keeps the restored joint intact until Separate lowers it again.
            SetJointBreakForce(Mathf.Infinity);
        }

        private void Activate(GameObject[] array, bool isActive)
        {
            for (int i = 0; i < array.SafeLength(); i++)
            {
                array[i].SetActive(isActive);
            }
        }

        private void SetJointBreakForce(float force)
        {
            if (m_CharacterJoint == null) return;

            m_CharacterJoint.breakForce = force;
            // Projection is switched on at every break-force change, so a rebuilt joint gets it
            // too.
            m_CharacterJoint.enableProjection = true;
        }

        private void ActivateEffects()
        {
            for(int i = 0; i < Effects.SafeLength(); i++)
            {
                var effect = Effects[i];
                // Null slots in the effects array are skipped rather than activated.
                if(effect == null) continue;
                effect.Activate();
            }
        }
    }
}
