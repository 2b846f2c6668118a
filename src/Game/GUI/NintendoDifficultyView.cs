/*
 * Difficulty menu. Initialization finds the description text and the toggles by child name, loads
 * the difficulty settings, sets the extra-locks toggle from UserSettings, and then attaches
 * listeners. Moving focus onto a difficulty toggle turns that toggle on in OnUpdate. Turning a
 * toggle on saves its difficulty, shows its localized description, and records it as LastSelected.
 * Opening the view switches on the saved difficulty's toggle. Submit starts the game through the
 * start screen controller, Cancel returns to mode selection, and the Hide button flips extra
 * locks.
 */
using Game.Settings;
using Game.Localization;

using UnityEngine;
using UnityEngine.UI;

using System;

namespace Game.GUI
{
    public class NintendoDifficultyView : NintendoBaseView
    {
        /// <summary>
        /// Played whenever a difficulty toggle is turned on by focus or the extra-locks toggle
        /// changes; this is separate from the inherited ClickSound.
        /// </summary>
        [SerializeField]
        private AudioClip m_ToggleSound;

        private Text m_Description;
        private DificultySettings[] m_Difficulties;
        private GameSettings m_GameSettings;

        private Toggle m_TogglePractice;
        private Toggle m_ToggleEasy;
        private Toggle m_ToggleNormal;
        private Toggle m_ToggleHard;
        private Toggle m_ToggleExtraLocks;
        private Toggle[] m_Toggles;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_Description = this.GetComponentInChildren<Text>("TextDescription", true);
            m_ToggleExtraLocks = this.GetComponentInChildren<Toggle>("ToggleExtraLocks", true);
            m_ToggleEasy = this.GetComponentInChildren<Toggle>("ToggleEasy", true);
            m_ToggleNormal = this.GetComponentInChildren<Toggle>("ToggleNormal", true);
            m_ToggleHard = this.GetComponentInChildren<Toggle>("ToggleHard", true);
            m_TogglePractice = this.GetComponentInChildren<Toggle>("TogglePractice", true);
            // Only the difficulty toggles are in this array, so focusing the extra-locks toggle
            // does not switch it on automatically.
            m_Toggles = new Toggle[] { m_ToggleEasy, m_ToggleNormal, m_ToggleHard, m_TogglePractice };

            m_GameSettings = SettingsManager.Instance.GameSettings;
            m_Difficulties = m_GameSettings.Dificulties;

            // Initial values are set before the listeners are attached, so loading the saved
            // extra-locks value plays no sound and writes nothing back to UserSettings.
            SetInitialValues();

            m_ToggleExtraLocks.onValueChanged.AddListener(OnToggleExtraLocksValueChanged);
            
            m_ToggleEasy.onValueChanged.AddListener(OnToggleDifficultyEasy);
            m_ToggleNormal.onValueChanged.AddListener(OnToggleDifficultyNormal);
            m_ToggleHard.onValueChanged.AddListener(OnToggleDifficultyHard);
            m_TogglePractice.onValueChanged.AddListener(OnToggleDifficultyPractice);
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();

            // RemoveAllListeners removes every listener on each toggle, not only the ones added in
            // OnInitialize.
            RemoveToggleListener(m_ToggleExtraLocks);
            RemoveToggleListener(m_ToggleEasy);
            RemoveToggleListener(m_ToggleNormal);
            RemoveToggleListener(m_ToggleHard);
            RemoveToggleListener(m_TogglePractice);
        }

        protected override void OnOpen()
        {
            // This override does not call the base OnOpen, so the saved difficulty's toggle gets
            // focus instead of LastSelected or DefaultControl.
            SetEnableControlTimer();
            var difficulty = UserSettings.GetDifficulty();
            // The saved difficulty must be one of the four cases below; any other value leaves
            // toggle null.
            Toggle toggle = null;
            switch (difficulty)
            {
                case EDifficulty.Practice:
                    toggle = m_TogglePractice;
                    
                    break;
                case EDifficulty.Easy:
                    toggle = m_ToggleEasy;
                    break;
                case EDifficulty.Normal:
                    toggle = m_ToggleNormal;
                    break;
                case EDifficulty.Hard:
                    toggle = m_ToggleHard;
                    break;
            }

            // Turning all toggles off first guarantees the chosen toggle changes value, so its
            // listener fires, saving the difficulty and filling in the description. The off events
            // return early in their handlers.
            ResetToggles();
            toggle.isOn = true;

            toggle.Select();
            toggle.OnSelect(null);
        }

        protected override void OnBack()
        {
            base.OnBack();

            Frontend.Show<NintendoModeSelectionView>();
        }

        protected override void OnNext()
        {
            base.OnNext();
            // Before starting, calls a Java method named ShowPause on the current Unity player
            // activity; the using blocks dispose both Java references. The game is then started
            // through the screen controller, which must be a NintendoStartScreen.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("ShowPause");
                }
            }
            (Frontend.ScreenController as NintendoStartScreen).StartGame(); 
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (IsControlEnabled)
            {
                // Setting isOn here fires OnToggleExtraLocksValueChanged, which plays the sound
                // and saves the new value.
                if (Input.GetButtonDown("Hide"))
                {
                    m_ToggleExtraLocks.isOn = !m_ToggleExtraLocks.isOn;
                }
                if (Input.GetButtonDown("Submit"))
                {
                    Next();
                }
            }

            // Focus drives the selection: whichever difficulty toggle holds the event system focus
            // is turned on, with a sound only when its state actually changes.
            GameObject current = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            
            for (int i = 0; i < m_Toggles.SafeLength(); i++)
            {
                var toggle = m_Toggles[i];

                if(toggle.gameObject == current)
                {
                    if (!toggle.isOn)
                    {
                        toggle.isOn = true;
                        Frontend.AudioSource.PlayOneShot(m_ToggleSound);
                    }
                    break;
                }
            }
        }

        #region OnToggleValueChanged events
        private void OnToggleDifficultyEasy(bool isOn)
        {
            // Off events, such as those from ResetToggles, are ignored, so only the toggle being
            // turned on saves its difficulty.
            if (!isOn) { return; }
            SetToggle(m_ToggleEasy, EDifficulty.Easy);
        }

        private void OnToggleDifficultyNormal(bool isOn)
        {
            if (!isOn) { return; }
            SetToggle(m_ToggleNormal, EDifficulty.Normal);
        }

        private void OnToggleDifficultyHard(bool isOn)
        {
            if (!isOn) { return; }
            SetToggle(m_ToggleHard, EDifficulty.Hard);
        }

        private void OnToggleDifficultyPractice(bool isOn)
        {
            if (!isOn) { return; }
            SetToggle(m_TogglePractice, EDifficulty.Practice);
        }

        private void OnToggleExtraLocksValueChanged(bool value)
        {
            Frontend.AudioSource.PlayOneShot(m_ToggleSound);
            UserSettings.SetExtraLocks(value);
        }

        #endregion

        /// <summary>
        /// Looks up the settings for the chosen difficulty, applies them, and remembers the toggle
        /// as LastSelected.
        /// </summary>
        private void SetToggle(Toggle toggle, EDifficulty dificulty)
        {
            SelectDifficulty(m_GameSettings.GetDificultySettings(dificulty));
            LastSelected = toggle;
        }

        private void SelectDifficulty(DificultySettings settings)
        {
            UserSettings.SetDifficulty(settings.Type);
            var text = LocalizationManager.Instance.GetText(settings.DescriptionID);
            m_Description.text = GetFormatedText(text);
        }

        private void SetInitialValues()
        {
            m_ToggleExtraLocks.isOn = UserSettings.GetExtraLocks();
        }

        private static string GetFormatedText(string text)
        {
            // Each period becomes three line breaks, so "A.B" displays as A, two blank lines, then
            // B.
            return text.Replace(".", "\n\n\n");
        }

        private static void RemoveToggleListener(Toggle toggle)
        {
            if (toggle == null) { return; }

            toggle.onValueChanged.RemoveAllListeners();
        }

        private void ResetToggles()
        {
            m_ToggleEasy.isOn = false;
            m_ToggleNormal.isOn = false;
            m_ToggleHard.isOn = false;
            m_TogglePractice.isOn = false;
        }
    }
}
