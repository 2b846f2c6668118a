/*
 * Interactive object that, once used, lets its Rigidbody fall under gravity unless marked static.
 * The base interaction handling runs first either way, and the Rigidbody is fetched in
 * OnInitialized.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class HangingInteractiveObject : InteractiveObject
    {
        [SerializeField]
        private bool m_IsStatic;

        private Rigidbody m_Rigidbody;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            m_Rigidbody = GetComponent<Rigidbody>();
        }

        protected override void OnInteraction(Agent agent)
        {
            base.OnInteraction(agent);
            if (m_IsStatic)
            {
                return;
            }

            m_Rigidbody.isKinematic = false;
            m_Rigidbody.useGravity = true;
            
        }
    }
}
