/*
 * Maps a distance to a volume. The first non-null entry whose Range holds the distance scales
 * volumeMax by its Scale, and with no match volumeMax is returned unchanged.
 */
using System;

using UnityEngine;

namespace Game
{
    [Serializable]
    public class VolumeData
    {
        public FloatRange Range;
        [Range(0f, 1f)] public float Scale;

        public static float GetVolume(float distance, float volumeMax, VolumeData[] data)
        {
            float volume = volumeMax;
            
            for (int i = 0; i < data.SafeLength(); i++)
            {
                VolumeData volumeData = data[i];
                if(volumeData == null)
                {
                    continue;
                }
                
                if(volumeData.Range.IsInRange(distance))
                {
                    volume = volumeMax * volumeData.Scale;
                    // Example: volumeMax 0.8 and a matching entry with Scale 0.5 give 0.4, and
                    // later entries are not checked.
                    break;
                }
            }

            return volume;
        }
    }
}
