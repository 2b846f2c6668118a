/*
 * Trigger volume that reports colliders entering and leaving it through the public Enter and Leave
 * events. It joins the gameplay-object lifecycle: entries are ignored until Initialize supplies a
 * GameplayDirector, while exits are passed on without that check. An optional cap stops Enter from
 * firing once AddActivation has counted up to it. In the editor it draws its box or sphere
 * collider in green, or in magenta when a ScaryObject sits on it or on its parent.
 */
using Game.Settings;
using UnityEngine;

namespace Game.Gameplay
{
    [RequireComponent(typeof(Collider))]
    public class Trigger : BaseBehaviour, IGameplayObject
    {
        /// <summary>
        /// Zero means no cap; a positive value is the count at which Enter stops firing.
        /// </summary>
        [SerializeField]
        private int m_MaxActivations;

        private bool m_IsInitialized;
        private int m_Activations;

        protected GameplayDirector GameplayDirector { get; private set; }

        public event System.Action<Trigger, Collider> Enter;
        public event System.Action<Trigger, Collider> Leave;

        private event System.Action<Trigger, Collider> m_Enter;
        private event System.Action<Trigger, Collider> m_Leave;

        public void AddActivation()
        {
            // The count is clamped at the cap: with m_MaxActivations 2, three calls leave
            // m_Activations at 2, which blocks later Enter events. With a cap of 0 the count stays
            // at 0.
            m_Activations = Mathf.Min(m_MaxActivations, m_Activations + 1);
        }

        #region IGameplayObject Interface

        bool IGameplayObject.IsInitialized
        {
            get { return m_IsInitialized; }
        }

        GameplayDirector IGameplayObject.GameplayDirector
        {
            get { return GameplayDirector; }
        }

        void IGameplayObject.Initialize(GameplayDirector director)
        {
            GameplayDirector = director;
            m_IsInitialized = true;
        }

        void IGameplayObject.Deinitialize()
        {
            m_Enter = null;
            m_Leave = null;
        }

        void IGameplayObject.Reset()
        {
        }

        #endregion

        #region Event's Handlers

        protected virtual void OnTriggerEnter(Collider other)
        {
            // m_Activations changes only in AddActivation, not here, so the cap takes effect only
            // if something calls AddActivation.
            if (m_MaxActivations != 0 && m_Activations == m_MaxActivations)
                return;

            // Entries that arrive before Initialize are dropped, because GameplayDirector also
            // serves as the initialized check.
            if (GameplayDirector == null)
                return;

            Enter.SafeInvoke(this, other);
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            // Exits are checked against neither the cap nor initialization, so a Leave can arrive
            // without a matching Enter.
            Leave.SafeInvoke(this, other);
        }

        protected virtual void OnTriggerStay(Collider other)
        {
        }

        #endregion

        #region Editor

        private void OnDrawGizmos()
        {
            //Target specific trigger
            ScaryObject specificTarget = transform.GetComponent<ScaryObject>();
            // A ScaryObject on the parent also marks this trigger as targeted.
            if (specificTarget == null)
                specificTarget = transform.parent == null ? null : transform.parent.GetComponent<ScaryObject>();

            //Draw colores
            Color clr = specificTarget != null ? Color.magenta : new Color(0.0f, 1.0f, 0.0f);
            // Alpha 0.5 keeps the volume see-through in the scene view.
            clr.a = 0.5f;
            Gizmos.color = clr;

            //Draw Collider
            Collider coll = GetComponent<Collider>();

            BoxCollider coll_Box = coll as BoxCollider;
            if (coll_Box != null)
            {
                // The gizmo matrix carries the transform's position, rotation and scale, so the
                // box is drawn in local space from the collider's center and size.
                Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
                Gizmos.DrawCube(coll_Box.center, coll_Box.size);
                return;
            }

            SphereCollider coll_Sphere = coll as SphereCollider;
            if (coll_Sphere != null)
            {
                // The sphere is placed at the world position plus the raw center offset with the
                // raw radius, so the transform's rotation and scale are not applied to it.
                Gizmos.DrawSphere(transform.position + coll_Sphere.center, coll_Sphere.radius);
            }
        }

        #endregion
    }
}
