// Stand-in for UnityEngine.PlayerPrefs (Unity engine): kept in persistentDataPath/PlayerPrefs.json, loaded lazily,
// written by Save (and at quit/exit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_values;
        private static bool s_dirty;
        private static bool s_exitHooked;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, JsonElement>();
                try
                {
                    if (File.Exists(FilePath))
                    {
                        Dictionary<string, JsonElement> loaded = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath));
                        if (loaded != null) s_values = loaded;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs file could not be read: " + e.Message);
                }
                if (!s_exitHooked)
                {
                    s_exitHooked = true;
                    AppDomain.CurrentDomain.ProcessExit += (_, __) => Save();
                }
                return s_values;
            }
        }

        public static void SetInt(string key, int value) => Set(key, JsonSerializer.SerializeToElement(value));

        public static void SetFloat(string key, float value) => Set(key, JsonSerializer.SerializeToElement(value));

        public static void SetString(string key, string value) => Set(key, JsonSerializer.SerializeToElement(value ?? ""));

        public static int GetInt(string key, int defaultValue)
        {
            if (!Values.TryGetValue(key, out JsonElement e)) return defaultValue;
            if (e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i)) return i;
            return defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            if (!Values.TryGetValue(key, out JsonElement e)) return defaultValue;
            if (e.ValueKind == JsonValueKind.Number) return e.GetSingle();
            return defaultValue;
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            if (!Values.TryGetValue(key, out JsonElement e)) return defaultValue;
            if (e.ValueKind == JsonValueKind.String) return e.GetString();
            return defaultValue;
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            if (s_values == null || !s_dirty) return;
            try
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(s_values, new JsonSerializerOptions { WriteIndented = true }));
                s_dirty = false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("PlayerPrefs could not be saved: " + e.Message);
            }
        }

        /// <summary>Forgets the loaded values (they are read again from the file on next use).</summary>
        internal static void Unload()
        {
            Save();
            s_values = null;
        }

        /// <summary>
        /// Nothing here checks the calling thread, unlike Unity, which throws when PlayerPrefs is
        /// used off the main thread.
        /// </summary>
        private static void Set(string key, JsonElement value)
        {
            Values[key] = value;
            s_dirty = true;
        }
    }
}
