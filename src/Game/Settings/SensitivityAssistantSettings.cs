/*
 * Per-axis tuning for SensitivityAssistant. SpeedBoostAt is the input magnitude from which the
 * boost may grow, and MaxOutput caps the resulting sensitivity.
 */
using System;

using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class SensitivityAssistantSettings
    {
        [Tooltip("Aktivuje navysaovani sensitivity, kdyz Input >= zadana hodnota")]
        [Range(0.1f, 1f)] public float SpeedBoostAt = 0f;
        
        [Tooltip("Aktivuje navysovani Sensitivity po uplynuti doby [Sec]")]
        [Range(0.0f, 1.0f)] public float DefaultSpeedBoostAfter = 0f;

        [Tooltip("Min / Max hranice pro nastavovani hracem")]
        public FloatRange SpeedBoostAfterRange = new FloatRange(0f, 1f);

        [Tooltip("Rychlost jakou se Sensitivita modifikuje v case")]
        [Range(0.0f, 10f)] public float DefaultSpeedBoost = 3f;

        [Tooltip("Min / Max hranice pro nastavovani hracem")]
        public FloatRange SpeedBoostRange = new FloatRange(0f, 10f);

        /// <summary>
        /// A value of zero or less turns the cap off in SensitivityAssistant.GetValue.
        /// </summary>
        [Tooltip("Vystupni Sensitivita nepresahne tuto hranici")]
        public float MaxOutput = 500f;
    }
}
