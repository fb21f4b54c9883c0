// Stand-in for Unity's UnityEngine.PlayerPrefs (no Unity here): a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly JsonSerializerOptions mOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        private static Store mStore;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // loaded on first use
        private static Store Data
        {
            get
            {
                if (mStore == null)
                {
                    mStore = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), mOptions)
                        : new Store();
                }
                return mStore;
            }
        }

        // written on every Set
        private static void Write()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(mStore, mOptions));
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Data.ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Data.strings.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Data.ints[key] = value;
            Data.strings.Remove(key);
            // Unity writes preferences to disk only on PlayerPrefs.Save or on quit; here each call
            // rewrites the whole file.
            Write();
        }

        public static void SetString(string key, string value)
        {
            Data.strings[key] = value;
            Data.ints.Remove(key);
            Write();
        }
    }
}
