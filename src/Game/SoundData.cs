using System;

using UnityEngine;

namespace Game
{
    [Serializable]
    public class SoundData
    {
        public AudioClip[] Clips;

        /// <summary>
        /// GetRandomItem is an extension method whose behaviour on an empty or null array is not
        /// shown here.
        /// </summary>
        public AudioClip GetRandomClip()
        {
            return Clips.GetRandomItem();
        }
    }
}
