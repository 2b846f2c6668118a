/*
 * Tags a physics object with one of six body-part kinds and caches its Rigidbody. RigidBody stays
 * null until OnStart has run, and also if the object has no Rigidbody.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class DragPoint : BaseBehaviour
    {
        public enum EDragPoint
        {
            ArmLeft,
            ArmRight,
            LegLeft,
            LegRight,
            Head,
            Chest,
        }

        public EDragPoint Type;
        public Rigidbody RigidBody { get; private set; }

        protected override void OnStart()
        {
            base.OnStart();

            RigidBody = GetComponent<Rigidbody>();
        }
    }
}
