using System;

using UnityEngine;

namespace Game
{
    [Serializable]
    public class SoundData
    {
        public AudioClip[] Clips;

        /// <summary>
        /// A random clip, or null when Clips is null or empty.
        /// </summary>
        public AudioClip GetRandomClip()
        {
            return Clips.GetRandomItem();
        }
    }
}
