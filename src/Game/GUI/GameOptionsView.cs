/*
 * Options screen for choosing a difficulty and the extra-locks setting. Initialization finds the
 * dropdown, description text and toggle, and builds one dropdown entry per difficulty from game
 * settings in array order. It also wires change listeners that write to UserSettings. Opening
 * selects a difficulty from the current game mode, but only the first time or when the mode has
 * changed since the last open.
 */
using System.Collections.Generic;
using Game.Gameplay;
using Game.Localization;
using Game.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI
{
    public class GameOptionsView : View
    {
        private Dropdown m_Dropdown = null;
        private Text m_Description = null;
        private Toggle m_ToggleExtraLocks = null;
        /// <summary>
        /// Same order as the dropdown entries, so a dropdown index is also an array index.
        /// </summary>
        private DificultySettings[] m_Difficulties = null;
        private bool m_IsInitialized = false;
        private EGameMode m_LastGameMode = EGameMode.Unknown;

        # region protected methods
        protected override void OnInitialize ()
        {
            base.OnInitialize ();

            m_Dropdown = GetComponentInChildren<Dropdown>(true);
            m_Description = this.GetComponentInChildren<Text>("TextDescription", true);
            m_ToggleExtraLocks = this.GetComponentInChildren<Toggle>("ToggleExtraLocks", true);

            m_Difficulties = SettingsManager.Instance.GameSettings.Dificulties;

            m_ToggleExtraLocks.onValueChanged.AddListener(OnToggleExtraLocksValueChanged);
            m_Dropdown.onValueChanged.AddListener(OnDropdownValueChanged);

            GenerateDropdownOptions();
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();

            if (m_ToggleExtraLocks != null)
            {
                m_ToggleExtraLocks.onValueChanged.RemoveAllListeners();
            }

            if (m_Dropdown != null)
            {
                m_Dropdown.onValueChanged.RemoveAllListeners();
            }
        }

        protected override void OnOpen ()
        {
            base.OnOpen ();

            SetInitialValues ();
        }
        #endregion

        # region private methods

        private void OnDropdownValueChanged (int index)
        {
            // Negative indices are ignored instead of being used to index the array.
            if (index < 0)
            {
                return;
            }

            var dificulty = m_Difficulties [index];
            SelectDifficulty (dificulty);
        }

        private void OnToggleExtraLocksValueChanged (bool value)
        {
            UserSettings.SetExtraLocks (value);
        }

        private void GenerateDropdownOptions ()
        {
            var options = new List<Dropdown.OptionData> ();

            // Generate the dropdown options from loaded settings
            foreach (var item in m_Difficulties)
            {
                // Labels are localized only here, during OnInitialize.
                var text = LocalizationManager.Instance.GetText (item.LabelID);
                options.Add (new Dropdown.OptionData (text));
            }

            m_Dropdown.ClearOptions ();
            m_Dropdown.AddOptions (options);
        }

        private void SelectDifficulty (DificultySettings settings)
        {
            // Stores the choice and refreshes the description. Both the dropdown listener and
            // SetInitialValues come through here.
            UserSettings.SetDifficulty (settings.Type);

            var text = LocalizationManager.Instance.GetText(settings.DescriptionID);
            m_Description.text = GetFormatedText (text);
        }

        private void SetInitialValues()
        {
            EGameMode gameMode = UserSettings.GameMode;
            // Returning here keeps the player's last dropdown choice across reopenings while the
            // game mode stays the same.
            if (m_IsInitialized && gameMode == m_LastGameMode)
            {
                return;
            }

            m_IsInitialized = true;

            // Select the dropdown item
            int index = gameMode == EGameMode.Normal ? 1 : 2;
            // Normal maps to entry 1 and every other mode to entry 2, so m_Difficulties needs at
            // least three entries.
            m_Dropdown.value = index;
            SelectDifficulty(m_Difficulties[index]);
            m_ToggleExtraLocks.isOn = UserSettings.GetExtraLocks();

            m_LastGameMode = gameMode;
        }

        private static string GetFormatedText (string text)
        {
            // Every period becomes three newlines, including one inside a number. Example: "Fewer
            // enemies. More ammo." becomes "Fewer enemies", three newlines, " More ammo", then
            // three more newlines.
            return text.Replace (".", "\n" + "\n" + "\n");
        }

        # endregion
    }
}
