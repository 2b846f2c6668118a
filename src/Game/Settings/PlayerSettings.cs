/*
 * Player tuning nested in GameSettings: look sensitivity presets per input type, the gamepad
 * assistant settings, movement speeds and an enemy-reaction range.
 */
using System;

using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class PlayerSettings
    {
        [Header("Look")]
        public SensitivitySettings TouchpadLookSensitivity;
        public SensitivitySettings GamepadLookSensitivity;

        public GamepadSettings GamepadSettings;

        [Header("Movement")]
        public float WalkSpeed = 4f;
        public float CrouchSpeed = 2f;

        [Header("Enemy reactions")]
        public float ParalyseRange = 2f;
    }
}
