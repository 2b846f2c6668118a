/*
 * Walks the NPC to the destination with the nav mesh agent and an animator flag, finishing within
 * 0.5 m. The flag name is virtual, so RunTo reuses everything else.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandWalkTo : AIScriptCommand
    {
        public override ECommandType Type { get { return ECommandType.WalkTo; } }
        protected virtual string AnimParam { get { return "Walk"; } }

        #region protected methods
        protected override void OnActivate ()
        {
            base.OnActivate ();

            // A zero speed in the data means the 1.5 default is used.
            Owner.NavMeshAgent.speed = Data.Speed != 0f ? Data.Speed : 1.5f;
            Owner.NavMeshAgent.isStopped = false;
            SetAnimation (true);
            Owner.NavMeshAgent.SetDestination(Data.Destination.position);
        }

        protected override void OnDeactivate ()
        {
            SetAnimation (false);
            // Clears the animation and stops the agent before the base cleanup, so the agent does
            // not keep moving after the command ends.
            Owner.NavMeshAgent.isStopped = true;

            base.OnDeactivate ();
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            float distance = Vector3.Distance(Data.Destination.position, Owner.Position);
            // The destination is set again every frame, so a moving destination transform is
            // followed.
            Owner.NavMeshAgent.SetDestination(Data.Destination.position);
            if (distance > 0.5f)
            {
                return;
            }

            IsFinished = true;
        }
        #endregion

        # region Private methods

        private void SetAnimation (bool value)
        {
            // Set the animation state
            Owner.Animator.SetBool (AnimParam, value);
        }

        # endregion
    }
}
