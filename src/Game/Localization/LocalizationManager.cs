using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Game.Localization
{
    /// <summary>
    /// Lazy singleton holding the texts of one language, read from the text asset
    /// Resources/Localization/[Language]: a JSON object mapping each text ID to its text, e.g.
    /// { "12": "Press to start" }. English stands in for a language without texts.
    /// </summary>
    public class LocalizationManager
    {
        private const string PATH = "Localization/";
        private const string DEFAULT_LANGUAGE = "English";

        private static LocalizationManager m_Instance;

        private Dictionary<int, string> m_Texts = new Dictionary<int, string>();

        /// <summary>
        /// Created with the system language loaded.
        /// </summary>
        public static LocalizationManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new LocalizationManager();
                    m_Instance.LoadSystemLanguage();
                }
                return m_Instance;
            }
        }

        public void LoadSystemLanguage()
        {
            TextAsset texts = Resources.Load<TextAsset>(PATH + Application.systemLanguage);
            if (texts == null)
            {
                texts = Resources.Load<TextAsset>(PATH + DEFAULT_LANGUAGE);
            }

            m_Texts = texts == null ? new Dictionary<int, string>() : JsonSerializer.Deserialize<Dictionary<int, string>>(texts.text);
        }

        /// <summary>
        /// The text with this ID, or "#ID" when there is none.
        /// </summary>
        public string GetText(int textID)
        {
            string text;
            return m_Texts.TryGetValue(textID, out text) ? text : "#" + textID;
        }
    }
}
