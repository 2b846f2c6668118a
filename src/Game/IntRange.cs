using System;

using UnityEngine;

namespace Game
{
    [Serializable]
    public class IntRange
    {
        public int Min;
        public int Max;

        /// <summary>
        /// Unity's int Random.Range excludes its max, so Max + 1 is passed: Min 1, Max 3 gives 1,
        /// 2 or 3, as IsInRange includes Max. Min alone is Min without a draw.
        /// </summary>
        public int GetValue()
        {
            return Max > Min ? UnityEngine.Random.Range(Min, Max + 1) : Min;
        }
        
        public bool IsInRange(int value)
        {
            return value >= Min && value <= Max;
        }
    }
}
