/*
 * Distances used for interactive objects, serialized inside GameSettings.
 */
using System;

namespace Game.Settings
{
    [Serializable]
    public class InteractiveObjectSettings
    {
        public float ScanDistance = 3f;
        public float InteractiveDistance = 2f;

        public float PickupZoneDistance = 1.5f;
    }
}
