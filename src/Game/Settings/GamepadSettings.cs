/*
 * Per-axis settings for the look SensitivityAssistant objects that InputController builds in
 * gamepad mode.
 */
using System;

using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class GamepadSettings
    {
        public SensitivityAssistantSettings HorizontalLookAssistant;
        public SensitivityAssistantSettings VerticalLookAssistant;
    }
}
