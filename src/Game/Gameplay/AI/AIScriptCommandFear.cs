/*
 * Command that stops the agent's navigation and sets the Animator's Scare bool while it is active,
 * then clears the bool on deactivate. How long the scare lasts comes from Data.Duration through
 * the base countdown.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandFear : AIScriptCommand
    {
        public override ECommandType Type
        {
            get { return ECommandType.Fear; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            Owner.NavMeshAgent.isStopped = true;
            Owner.Animator.SetBool("Scare", true);
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            Owner.Animator.SetBool("Scare", false);
        }

        #endregion
    }
}
