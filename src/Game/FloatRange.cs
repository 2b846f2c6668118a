/*
 * A serializable pair of floats, Min and Max, that draws a random value between them and tests
 * whether a value lies inside, ends included.
 */
using System;

namespace Game
{
    [Serializable]
    public class FloatRange
    {
        public float Min;
        public float Max;

        public FloatRange()
        {
        }

        public FloatRange(float min, float max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// A random value from Min to Max, both included.
        /// </summary>
        public float GetValue()
        {
            return UnityEngine.Random.Range(Min, Max);
        }

        public bool IsInRange(float value)
        {
            // When Min is greater than Max, such as 2 and 1, no value passes.
            return value >= Min && value <= Max;
        }
    }
}
