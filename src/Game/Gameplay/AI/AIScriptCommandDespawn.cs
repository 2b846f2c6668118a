/*
 * Command that finishes as soon as it activates and removes its NPC through the spawn manager when
 * it is deactivated.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandDespawn : AIScriptCommand
    {
        public override ECommandType Type
        {
            get { return ECommandType.Despawn; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            // Setting IsFinished at once means Duration plays no part; the despawn itself happens
            // only in OnDeactivate.
            IsFinished = true;
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            Owner.GameplayDirector.SpawnManager.DespawnNPC(Owner as NPC);
        }

        #endregion
    }
}
