// Stand-in for Unity's Application, RuntimePlatform and SystemLanguage (UnityEngine.dll): see README.md.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only two platforms, numbered from 0; Unity's enum has many more platforms, with other
    /// numbers.
    /// </summary>
    public enum RuntimePlatform { IPhonePlayer, Android }

    public enum SystemLanguage
    {
        ChineseSimplified, ChineseTraditional, English, French, German, Indonesian, Japanese, Korean,
        Portuguese, Russian, Spanish
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        // The game's build target.
        public static RuntimePlatform platform => RuntimePlatform.Android;

        // From LANG, e.g. ja_JP.UTF-8; unset or unknown gives English.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                string code = lang.Split('_', '.', '@', '-')[0].ToLowerInvariant();
                switch (code)
                {
                    case "zh":
                        string region = lang.Length >= 5 ? lang.Substring(3, 2).ToUpperInvariant() : "";
                        return region == "TW" || region == "HK" || region == "MO" ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "id": return SystemLanguage.Indonesian;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.English;
                }
            }
        }

        // The folder of the game assembly (Assembly-CSharp) once it is loaded, else the program's.
        public static string dataPath
        {
            get
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    if (a.GetName().Name == "Assembly-CSharp" && a.Location != "") return Path.GetDirectoryName(a.Location);
                return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            }
        }

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        // $UNITY_DATA_HOME, read on every call (default ~/.config/unity3d/UnityMidi); created on use.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_HOME");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "UnityMidi");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                // Here the cache is a subfolder of persistentDataPath, so clearing that folder
                // clears the cache too; in Unity it is a separate location.
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
