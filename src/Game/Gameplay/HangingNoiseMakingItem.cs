/*
 * Noise-making item that hangs still until the player touches it or ForceActivation is called,
 * then drops and makes its noise once. Activation makes the Rigidbody non-kinematic, stops the
 * activating collider from colliding with the item, and arms FixedUpdate. FixedUpdate makes the
 * noise when a short downward sphere cast touches the Default layer, or after a two-second
 * fallback, whichever comes first. IsFinished latches the single use until OnReset makes the body
 * kinematic again, disarms it and restores the collisions.
 */
using UnityEngine;

namespace Game.Gameplay
{
    [RequireComponent(typeof(Collider))]
    public class HangingNoiseMakingItem : NoiseMakingItem
    {
        [SerializeField]
        private Transform m_GroundHitTest;

        [SerializeField]
        private float m_HitTestDistance = 0.2f;
        private bool m_IsFinished;
        private bool m_IsFalling;
        /// <summary>
        /// Ground-test mask, filled in OnInitialized with only the Default layer.
        /// </summary>
        private int m_GroundLayerMask;
        private float m_ReportTime;
        private Collider m_ActivatingCollider;
        
        /// <summary>
        /// Takes the same path as a real trigger entry, so the drop still happens only once and the
        /// given collider is excluded from collisions.
        /// </summary>
        public void ForceActivation(Collider playerCollider)
        {
            OnPlayerTriggerEnter(playerCollider);
        }

        public override bool IsFinished
        {
            get
            {
                return m_IsFinished;
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            m_IsFinished = false;
            m_GroundLayerMask = LayerMask.GetMask("Default");
        }

        protected override void OnReset()
        {
            base.OnReset();
            m_Rigidbody.isKinematic = true;
            m_IsFinished = false;
            m_IsFalling = false;
            m_ReportTime = 0f;
            SetIgnoreCollider(m_ActivatingCollider,false);
        }

        protected override void OnPlayerTriggerEnter(Collider playerCollider)
        {
            if (m_IsFinished)
            {
                return;
            }

            if (m_Rigidbody != null)
            {
                m_Rigidbody.isKinematic = false;
            }

            m_IsFalling = true;
            // Fallback deadline: activated 10 s after level load, the noise comes on the first
            // physics step after 12 s even if the ground is never detected.
            m_ReportTime = Time.timeSinceLevelLoad + 2f;
            m_IsFinished = true;
            m_ActivatingCollider = playerCollider;
            // Keeps the falling item's solid colliders from hitting the collider that set it off;
            // OnReset reverses this for the stored collider.
            SetIgnoreCollider(playerCollider,true);
        }

        private void FixedUpdate()
        {
            if (!m_IsFalling)
            {
                return;
            }

            if (m_ReportTime < Time.timeSinceLevelLoad)
            {
                m_IsFalling = false;
                MakeNoise();
                return;
            }

            // Without a ground-test transform the cast starts at the item's Position and reaches 1
            // unit down; with one, it starts there and reaches m_HitTestDistance.
            Vector3 position = Position;
            float distance = 1f;
            if (m_GroundHitTest != null)
            {
                position = m_GroundHitTest.position;
                distance = m_HitTestDistance;
            }
            
            RaycastHit hit;
            if (!Physics.SphereCast(position, 0.1f, Vector3.down, out hit, distance,
                m_GroundLayerMask,QueryTriggerInteraction.Ignore))
            {
                return;
            }
            
            // Clearing the flag before MakeNoise means the noise is made only once per drop.
            m_IsFalling = false;
            MakeNoise();
        }

        private  void SetIgnoreCollider(Collider activator, bool ignoreActivator)
        {
            if (activator == null)
            {
                return;
            }
            
            Collider[] colliders = GetComponentsInChildren<Collider>();
            foreach (Collider collider in colliders)
            {
                // Trigger colliders are skipped; only solid colliders on this object and its
                // children change their collision with the activator.
                if (collider.isTrigger)
                {
                    continue;
                }
                Physics.IgnoreCollision(collider, activator,ignoreActivator);
            }
        }
        
    }
}
