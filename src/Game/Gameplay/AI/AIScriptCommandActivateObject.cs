/*
 * Command that switches its target GameObject on when it activates and, if the target has a
 * GameplayEffect, starts that effect too. With no target it does nothing, and it ends through the
 * base countdown.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandActivateObject : AIScriptCommand
    {
        public override ECommandType Type
        {
            get { return ECommandType.ActivateObject; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            GameObject target = Data.GameObject;
            if (target == null)
                return;

            target.SetActive(true);

            GameplayEffect effect = target.GetComponent<GameplayEffect>();
            if (effect == null)
                return;

            effect.Activate();
        }

        #endregion
    }
}
