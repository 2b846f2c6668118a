/*
 * Box trigger that animates the HangingBody components beneath it while the player is inside.
 * Initialize records the director and collects the bodies once. After that, entering the zone
 * calls Idle on each body and leaving calls Stop on each. Bodies added under the zone after
 * Initialize are not animated. A trigger event before Initialize finds an empty list and does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Gameplay
{
    [RequireComponent(typeof(BoxCollider))]
    public class DungeonAnimatedZone : BaseBehaviour, IGameplayObject
    {
        /// <summary>
        /// Filled by Initialize; bodies on inactive children are left out because
        /// GetComponentsInChildren is called without includeInactive.
        /// </summary>
        private List<HangingBody> m_Bodies = new List<HangingBody>(4);

        private GameplayDirector m_Director;
        private bool m_IsInitialized = false;

        bool IGameplayObject.IsInitialized
        {
            get { return m_IsInitialized; }
        }

        GameplayDirector IGameplayObject.GameplayDirector
        {
            get { return m_Director; }
        }

        void IGameplayObject.Initialize(GameplayDirector director)
        {
            m_Director = director;
            m_Bodies.AddRange(GetComponentsInChildren<HangingBody>());
            m_IsInitialized = true;
        }

        void IGameplayObject.Deinitialize()
        {

        }

        void IGameplayObject.Reset()
        {

        }

        private void OnTriggerEnter(Collider other)
        {
            if (!IsPlayer(other))
            {
                return;
            }

            StartAnimations();
        }

        private void OnTriggerExit(Collider other)
        {
            if (!IsPlayer(other))
            {
                return;
            }

            StopAnimations();
        }

        private bool IsPlayer(Collider collider)
        {
            // Only colliders tagged "Player" start or stop the animations.
            return collider.CompareTag("Player");
        }

        private void StartAnimations()
        {
            foreach (var body in m_Bodies)
            {
                body.Idle();
            }
        }

        private void StopAnimations()
        {
            foreach (var body in m_Bodies)
            {
                body.Stop();
            }
        }

        private void OnDrawGizmos()
        {
            var boxCollider = GetComponent<BoxCollider>();
            Gizmos.color = new Color(255.0f, 255.0f, 0.0f, 0.25f);
            // Draws in the zone's local space so the cube matches the collider's center, size,
            // rotation and scale.
            Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
            Gizmos.DrawCube(boxCollider.center, boxCollider.size);
        }
    }
}
