/*
 * ScriptableObject holding the game's tuning data. SettingsManager loads it as one asset. Its
 * lookups scan arrays for the entry of a given type, and the sensitivity and tutorial getters
 * choose a variant by the input mode reported by InputUtils.
 */
using System;

using Game.Gameplay;

using UnityEngine;

namespace Game.Settings
{
    public class GameSettings : ScriptableObject
    {
        [Header("Base Logic")]
        public int Attempts = 5;
        [Header("Dificulty")]
        public DificultySettings[] Dificulties;
        [Header("Scaty Objects")]
        public ScaryObjectActivation[] ScaryActivations;
        [Header("Texts")]
        public TextsSettings Texts;
        [Header("Messages")]
        public MessageSettings[] Messages;
        [Header("InteractiveObjects")]
        public InteractiveObjectSettings InteractiveObjects;
        [Header("Player")]
        public PlayerSettings Player;
        [Header("RateUs")]
        public RateUsSettings RateUs;
        [Header("Tutorials")]
        public TutorialSettings Tutorial;
        public TutorialSettings TutorialStandalone;

        /// <summary>
        /// Returns the first entry whose Type matches, or null when none does. Dificulties must be
        /// assigned.
        /// </summary>
        public DificultySettings GetDificultySettings(EDifficulty type)
        {
            foreach (var dificulty in Dificulties)
            {
                if(dificulty.Type == type)
                {
                    return dificulty;
                }
            }

            return null;
        }

        /// <summary>
        /// A type with no entry gets a reuse time of 0 rather than an error.
        /// </summary>
        public float GetScaryObjectReuseTime(ScaryObject.EActivationType type)
        {
            for (int i = 0; i < ScaryActivations.SafeLength(); i++)
            {
                ScaryObjectActivation data = ScaryActivations[i];
                if(data.Type == type)
                {
                    return data.ReuseTime;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Joystick mode reads the gamepad preset, and every other mode reads the touchpad preset.
        /// </summary>
        public SensitivitySettings GetSensitivity()
        {
            if(InputUtils.IsJoystickConencted())
            {
                return Player.GamepadLookSensitivity;
            }
            return Player.TouchpadLookSensitivity;
        }

        /// <summary>
        /// Searches the set chosen by GetTutorialSettings, so the same type can carry separate data
        /// for keyboard-mouse and for other modes. Returns null when the type is absent.
        /// </summary>
        public TutorialData GetTutorialData(ETutorialType type)
        {
            TutorialSettings settings = GetTutorialSettings();
            for (int i = 0; i < settings.Data.SafeLength(); i++)
            {
                TutorialData data = settings.Data[i];
                if(data.Type == type)
                {
                    return data;
                }
            }
            return null;
        }

        public TutorialSettings GetTutorialSettings()
        {
            if(InputUtils.IsKeyboardMouseControl())
            {
                return TutorialStandalone;
            }
            return Tutorial;
        }
    }
}
