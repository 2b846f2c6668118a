/*
 * Command that, on activation, has its owner, cast to NPC, start dragging the closest NPC by the
 * drag point type in Data.DragPoint. It ends through the base countdown.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandDragNPC : AIScriptCommand
    {
        public override ECommandType Type
        {
            get { return ECommandType.DragNPC; }
        }

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();

            (Owner as NPC).StartDragClosestNPC(Data.DragPoint);
        }

        #endregion
    }
}
