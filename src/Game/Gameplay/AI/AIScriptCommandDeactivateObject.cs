/*
 * Command that switches Data.GameObject off when it activates and does nothing if no object is
 * set. Unlike the activate command, it does not touch any GameplayEffect on the target.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandDeactivateObject : AIScriptCommand
    {
        public override ECommandType Type
        {
            get { return ECommandType.DeactivateObject; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            if (Data.GameObject == null)
                return;

            Data.GameObject.SetActive(false);
        }

        #endregion
    }
}
