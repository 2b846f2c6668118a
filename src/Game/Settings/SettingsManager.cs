/*
 * Lazily created singleton whose constructor loads the GameSettings asset from Resources at
 * Settings/GameSettings. GameSettings is null if no such asset exists.
 */
using UnityEngine;

namespace Game.Settings
{
    public class SettingsManager
    {
        private static SettingsManager m_Instance = null;

        public GameSettings GameSettings { get; private set; }

        public static SettingsManager Instance
        {
            get
            {
                if(m_Instance == null)
                {
                    m_Instance = new SettingsManager();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// The constructor is public, so building another instance loads the asset again but leaves
        /// Instance unchanged.
        /// </summary>
        public SettingsManager()
        {
            GameSettings = Resources.Load<GameSettings>("Settings/GameSettings");
        }
    }
}
