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
        /// Unity's int Random.Range excludes Max, e.g. Min 1, Max 3 gives 1 or 2, while IsInRange
        /// includes Max.
        /// </summary>
        public int GetValue()
        {
            return UnityEngine.Random.Range(Min, Max);
        }
        
        public bool IsInRange(int value)
        {
            return value >= Min && value <= Max;
        }
    }
}
