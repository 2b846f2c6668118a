/*
 * Serializable wrapper that holds an array of script command data.
 */
using System;

namespace Game.Gameplay.AI
{
    [Serializable]
    public class AIScriptDataList
    {
        public AIScriptCommandData[] Data;
    }
}
