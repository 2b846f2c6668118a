/*
 * Command that stops navigation and kills the agent, using the ragdoll, body-part and silence
 * options from its data.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandDead : AIScriptCommand
    {
        public override ECommandType Type
        {
            get { return ECommandType.Dead; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            Owner.NavMeshAgent.isStopped = true;
            Owner.Kill(Data.UseRagdoll, Data.RemoveBodyparts, Data.IsSilent);
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            // The Animator's Dead bool is cleared on deactivate only for deaths without a ragdoll.
            if (!Data.UseRagdoll)
                Owner.Animator.SetBool("Dead", false);
        }

        #endregion
    }
}
