/*
 * Command that stops the agent's NavMeshAgent and sets the Animator's Attack integer to
 * Data.Attack; deactivating sets Attack back to 0. Nothing here clears isStopped.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandAttack : AIScriptCommand
    {
        public override ECommandType Type
        {
            get { return ECommandType.Attack; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            Owner.NavMeshAgent.isStopped = true;
            Owner.Animator.SetInteger("Attack", Data.Attack);
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            Owner.Animator.SetInteger("Attack", 0);
        }

        #endregion
    }
}
