/*
 * Two integer thresholds for the rating prompt, serialized inside GameSettings.
 */
using System;

using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class RateUsSettings
    {
        public int DisplayAfter = 10;
        public int PostponeDays = 15;
    }
}
