/*
 * Script command of type SpawnDecal whose activation and deactivation only run the base behaviour
 * and add nothing of their own.
 */
using UnityEngine;
using ch.sycoforge.Decal;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandSpawnDecals : AIScriptCommand
    {
        public override ECommandType Type { get { return ECommandType.SpawnDecal; } }

        #region protected methods
        protected override void OnActivate()
        {
            base.OnActivate();
               
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }
        #endregion
    }
}
