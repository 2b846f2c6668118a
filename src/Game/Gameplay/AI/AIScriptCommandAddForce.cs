/*
 * Command that kills its agent and throws the body toward Data.Destination. The impulse is the
 * normalized direction from the agent to the destination multiplied by Data.Speed, so Speed alone
 * sets its size. It goes to the first drag point whose type matches Data.DragPoint or, if none
 * matches, to every ragdoll rigidbody.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandAddForce : AIScriptCommand
    {
        public override ECommandType Type
        {
            get { return ECommandType.AddForce; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            // In the argument order that the Dead command uses, this asks for a ragdoll death that
            // keeps body parts and is not silent.
            Owner.Kill(true, false, false);

            if (Owner.Ragdoll == null)
                return;

            Transform target = Data.Destination;
            if (target == null)
                return;

            Vector3 force = (target.position - Owner.Position).normalized * Data.Speed;

            //Add force to specified drag point, if it exists
            DragPoint[] points = (Owner as NPC).DragPoints;
            int count = points.SafeLength();
            for (int i = 0; i < count; i++)
            {
                DragPoint point = points[i];
                if (point.Type != Data.DragPoint)
                    continue;

                point.RigidBody.AddForce(force, ForceMode.Impulse);
                // Returning on the first match means only one rigidbody gets the impulse; the loop
                // below runs only when no drag point type matched.
                return;
            }

            //Add force to every rigidbody
            foreach (Rigidbody r in Owner.Ragdoll.Rigidbodies)
            {
                r.AddForce(force, ForceMode.Impulse);
            }
        }

        #endregion
    }
}
