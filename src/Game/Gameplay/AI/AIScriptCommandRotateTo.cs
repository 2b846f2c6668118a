/*
 * Turns the NPC to face the destination on the horizontal plane, finishing once it is within 10
 * degrees. The nav mesh agent stays stopped meanwhile.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandRotateTo : AIScriptCommand
    {
        public override ECommandType Type { get { return ECommandType.RotateTo; } }

        #region protected methods
        protected override void OnActivate()
        {
            base.OnActivate();

            Owner.NavMeshAgent.isStopped = true;
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            float angle = RotateTowards(Data.Destination);
            IsFinished = angle < 10f;
        }        
        #endregion

        # region Private methods

        private float RotateTowards(Transform target)
        {
            Vector3 direction = (target.position - Owner.Position).normalized;
            // Zeroing y limits the turn to yaw.
            Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));
            // Each frame covers deltaTime * Speed of the remaining angle. Example: Speed 5 at 60
            // fps turns about 8% per frame, so 90 degrees falls below 10 in about 26 frames. With
            // Speed 0 the rotation never changes.
            Owner.transform.rotation = Quaternion.Slerp(Owner.transform.rotation, lookRotation, Time.deltaTime * Data.Speed);

            return Quaternion.Angle(lookRotation, Owner.transform.rotation);
        }

        # endregion
    }
}
