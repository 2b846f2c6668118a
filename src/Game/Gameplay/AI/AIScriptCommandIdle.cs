/*
 * Command that sets the Animator's Idle bool while it is active and clears it on deactivate.
 * Unlike the attack and fear commands, it leaves navigation alone.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandIdle : AIScriptCommand
    {
        public override ECommandType Type
        {
            get { return ECommandType.Idle; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            Owner.Animator.SetBool("Idle", true);
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            Owner.Animator.SetBool("Idle", false);
        }

        #endregion
    }
}
