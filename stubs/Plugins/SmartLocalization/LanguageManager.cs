// Replacement for the Smart Localization plug-in: reads the game's language files (key=value lines); see README.md.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager instance;
        private string language;
        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        // A code without a language file keeps the current language.
        public void ChangeLanguage(string languageCode)
        {
            // Reads a text file straight from disk under Application.dataPath, where the plug-in
            // loads its language resources through Unity's Resources.
            string path = Application.dataPath + "/Resources/SmartLocalizationLanguage/Language." + languageCode + ".txt";
            if (!File.Exists(path))
            {
                Debug.LogWarning("SmartLocalization: no language file for '" + languageCode + "', keeping '" + language + "'");
                return;
            }
            Dictionary<string, string> loaded = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path, System.Text.Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq < 0 || line.StartsWith("#"))
                {
                    continue;
                }
                loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            texts = loaded;
            language = languageCode;
        }

        // An unknown key gives null.
        public string GetTextValue(string key)
        {
            string value;
            return texts.TryGetValue(key, out value) ? value : null;
        }
    }
}
