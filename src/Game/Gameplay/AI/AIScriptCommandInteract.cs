/*
 * Command that makes its agent use Data.Interaction. An openable object is forced into the open or
 * closed state named by Data.IsOpen, and any other object gets a remote interaction on the agent's
 * behalf.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandInteract : AIScriptCommand
    {
        public override ECommandType Type
        {
            get { return ECommandType.Interact; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            if (!TryOpenableInteraction())
                Data.Interaction.RemoteInteraction(Owner);
        }

        #endregion

        private bool TryOpenableInteraction()
        {
            OpenableInteractiveObject openable = Data.Interaction as OpenableInteractiveObject;
            if (openable == null)
                return false;

            // An object already in the wanted state counts as handled, so nothing is forced and no
            // remote interaction runs.
            if (openable.IsOpen == Data.IsOpen)
                return true;

            if (Data.IsOpen)
                openable.ForceOpen();
            else
                openable.ForceClose();

            return true;
        }
    }
}
