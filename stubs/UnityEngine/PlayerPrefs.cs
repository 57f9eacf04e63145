// Stand-in for Unity's PlayerPrefs (UnityEngine.dll): see README.md.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    // Kept in PlayerPrefs.json in Application.persistentDataPath, written on each set and read
    // again whenever that path changes.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Written on every set; Unity instead writes preferences to disk on quit or on
        /// PlayerPrefs.Save.
        /// </summary>
        class Store
        {
            public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Float { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static string loadedFrom;
        static Store store;

        static Store Current(out string file)
        {
            file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (file != loadedFrom)
            {
                store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                loadedFrom = file;
            }
            return store;
        }

        static T Get<T>(System.Func<Store, Dictionary<string, T>> part, string key, T defaultValue)
        {
            lock (gate) return part(Current(out _)).TryGetValue(key, out T v) ? v : defaultValue;
        }

        // A key holds one value: setting it as one type drops it from the others.
        static void Set<T>(System.Func<Store, Dictionary<string, T>> part, string key, T value)
        {
            lock (gate)
            {
                Store s = Current(out string file);
                s.Int.Remove(key);
                s.Float.Remove(key);
                s.String.Remove(key);
                part(s)[key] = value;
                File.WriteAllText(file, JsonSerializer.Serialize(s));
            }
        }

        public static int GetInt(string key, int defaultValue) => Get(s => s.Int, key, defaultValue);
        public static float GetFloat(string key, float defaultValue) => Get(s => s.Float, key, defaultValue);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(s => s.String, key, defaultValue);
        public static void SetInt(string key, int value) => Set(s => s.Int, key, value);
        public static void SetFloat(string key, float value) => Set(s => s.Float, key, value);
        public static void SetString(string key, string value) => Set(s => s.String, key, value);
    }
}
