/*
 * Turns one raw look-axis value into a sensitivity each frame. The result is the base sensitivity
 * times the axis magnitude plus a modifier that grows while the input stays strong, capped by
 * MaxOutput. Growth starts only after SensitivityBoostAfter seconds of strong input, and the
 * modifier and delay reset as soon as the input weakens.
 */
using Game.Settings;

using UnityEngine;

namespace Game
{
    public class SensitivityAssistant
    {
        private float m_SpeedModifier;
        private float m_EnableTimer;

        private bool m_IsTimerSet;

        private SensitivityAssistantSettings m_Settings;

        public float SensitivityBoost { get; set;}
        public float SensitivityBoostAfter { get; set;}

        public SensitivityAssistant(SensitivityAssistantSettings settings)
        {
            m_Settings = settings;
        }

        /// <summary>
        /// Example: base 15, input 0.8, SpeedBoostAt 0.5, SensitivityBoost 3, no delay and
        /// deltaTime 0.1. After one frame the modifier is 0.3, giving 15 × 1.1 = 16.5. Negative
        /// input counts by its magnitude.
        /// </summary>
        public float GetValue(float presetSensitivity, float rawInputValue, float deltaTime)
        {
            float axisValue = Mathf.Abs(rawInputValue);
            
            if(CanApplySpeedBoost(axisValue, deltaTime))
            {
                if(IsTimerReady(deltaTime))
                {
                    m_SpeedModifier += deltaTime * SensitivityBoost;
                }
            }
            else
            {
                m_SpeedModifier = 0f;
                // Re-arming only a running timer means the full delay applies again at the next
                // strong input.
                if(m_IsTimerSet)
                {
                    m_EnableTimer = SensitivityBoostAfter;
                    m_IsTimerSet = false;
                }
            }

            float inputValue = axisValue;
                  inputValue += m_SpeedModifier;

            float sensitivity = presetSensitivity * inputValue;
            // A MaxOutput of zero or less turns the cap off.
            if(m_Settings.MaxOutput > 0f)
            {
                sensitivity = Mathf.Min(sensitivity, m_Settings.MaxOutput);
            }

            return sensitivity;
        }

        private bool CanApplySpeedBoost(float input, float deltaTime)
        {
            return input > 0.005f && SensitivityBoost > 0f && input >= m_Settings.SpeedBoostAt;
        }

        private bool IsTimerReady(float deltaTime)
        {
            // A delay of zero or less lets the boost grow from the first strong frame.
            if(SensitivityBoostAfter <= 0f)
            {
                return true;
            }

            if (!m_IsTimerSet)
            {
                m_EnableTimer = SensitivityBoostAfter;
                m_IsTimerSet = true;
            }

            // Clamping at 0 lets the exact comparison below become true.
            m_EnableTimer = Mathf.Max(m_EnableTimer - deltaTime, 0f);
            return m_EnableTimer == 0f;
        }

        private void UpdateEnableTimer(float deltaTime)
        {
            if(SensitivityBoostAfter <= 0f)
            {
                return;
            }

            m_EnableTimer -= deltaTime;
        }
    }
}
