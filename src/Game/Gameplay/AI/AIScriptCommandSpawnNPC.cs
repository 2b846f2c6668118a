/*
 * On activation, asks the owner's spawn manager to spawn an NPC at the spawn point given in the
 * command data.
 */
namespace Game.Gameplay.AI
{
    public class AIScriptCommandSpawnNPC : AIScriptCommand
    {
        public override ECommandType Type { get { return ECommandType.SpawnNPC; } }

        #region protected methods
        protected override void OnActivate ()
        {
            base.OnActivate ();

            Owner.GameplayDirector.SpawnManager.SpawnNPC (Data.SpawnPoint);
        }     
        #endregion
    }
}
