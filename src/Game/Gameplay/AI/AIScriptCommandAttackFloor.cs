/*
 * Command with the same flow as the plain attack. Activation stops navigation and sets the
 * Animator's Attack integer from Data.Attack, updates only run the base countdown, and
 * deactivation resets Attack to 0 and clears the chest reference.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandAttackFloor : AIScriptCommand
    {
        private Transform m_Chest;

        public override ECommandType Type
        {
            get { return ECommandType.AttackFloor; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            Owner.NavMeshAgent.isStopped = true;
            Owner.Animator.SetInteger("Attack", Data.Attack);
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            Owner.Animator.SetInteger("Attack", 0);
            m_Chest = null;
        }

        #endregion
    }
}
