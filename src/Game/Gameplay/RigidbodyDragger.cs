/*
 * Lets the owning agent drag the closest NPC by one of its drag points, using a SpringJoint on
 * this object. StartDragClosestNPC attaches the joint to the chosen point's rigidbody and backs up
 * that body's drag values. Each Update then overrides the body's drag and sets its position to
 * this transform. StopDrag, also called on despawn, restores the drag values and detaches the
 * body.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class RigidbodyDragger : AgentComponent
    {
        /// <summary>
        /// Spring, damper and distance are copied into the joint at each drag start; the two drag
        /// values are applied to the dragged body every Update.
        /// </summary>
        [SerializeField]
        private float m_Spring = 50;
        [SerializeField]
        private float m_Damper = 5;
        [SerializeField]
        private float m_Drag = 10;
        [SerializeField]
        private float m_AngularDrag = 5;
        [SerializeField]
        private float m_Distance = 0.2f;

        private SpringJoint m_SpringJoint;

        private Rigidbody m_Rigidbody;

        /// <summary>
        /// The dragged body's own drag values, restored by StopDrag.
        /// </summary>
        private float m_DragBackup;
        private float m_AngularDragBackup;

        /// <summary>
        /// Non-null exactly while a drag is active; Update and StopDrag test it.
        /// </summary>
        private DragPoint m_DragPoint;

        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);

            m_SpringJoint = GetComponent<SpringJoint>();
            m_Rigidbody = GetComponent<Rigidbody>();

            // This object's body stays kinematic, so only the connected body responds to the
            // spring.
            m_Rigidbody.isKinematic = true;
        }

        protected override void OnDespawn(Agent agent)
        {
            base.OnDespawn(agent);

            StopDrag();

        }

        /// <summary>
        /// Does nothing when no NPC is found or the NPC has no drag point of the requested type;
        /// otherwise the first matching point is used.
        /// </summary>
        public void StartDragClosestNPC(DragPoint.EDragPoint dragPointType)
        {
            var closest = AgentUtils.GetClosestNPC(Owner);
            if (closest == null)
            {
                return;
            }

            m_DragPoint = System.Array.Find(closest.DragPoints, obj => obj.Type == dragPointType);
            if (m_DragPoint == null)
            {
                return;
            }

            // The joint's object is moved onto the drag point with a zero anchor, so the spring
            // starts at that point.
            m_SpringJoint.transform.position = m_DragPoint.Position;
            m_SpringJoint.anchor = Vector3.zero;
            m_SpringJoint.spring = m_Spring;
            m_SpringJoint.damper = m_Damper;
            m_SpringJoint.maxDistance = m_Distance;
            m_SpringJoint.connectedBody = m_DragPoint.RigidBody;

            var rb = m_SpringJoint.connectedBody;
            m_DragBackup = rb.drag;
            m_AngularDragBackup = rb.angularDrag;
            
        }

        public void StopDrag()
        {
            if (m_DragPoint == null)
            {
                return;
            }

            var rb = m_SpringJoint.connectedBody;
            rb.drag = m_DragBackup;
            rb.angularDrag = m_AngularDragBackup;

            m_SpringJoint.connectedBody = null;

            m_DragPoint = null;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (m_DragPoint == null)
            {
                return;
            }

            // Drag is reapplied every frame, and the body's position is set straight to this
            // transform.
            m_SpringJoint.connectedBody.drag = m_Drag;
            m_SpringJoint.connectedBody.angularDrag = m_AngularDrag;
            m_SpringJoint.connectedBody.position = transform.position;

        }

    }
}
