// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): string values kept in PlayerPrefs.json in EngineHost.PlayerPrefsFolder, so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(EngineHost.PlayerPrefsFolder, "PlayerPrefs.json");

        public static string GetString(string key, string defaultValue = "")
        {
            return Load().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> values = Load();
            values[key] = value;
            Directory.CreateDirectory(EngineHost.PlayerPrefsFolder);
            // Writes the whole file on every call, unlike Unity, which keeps changes in memory
            // until PlayerPrefs.Save or the application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static void DeleteAll()
        {
            File.Delete(FilePath);
        }

        private static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
        }
    }
}
