// Stand-in for PreviewLabs.PlayerPrefs: values kept in memory, loaded lazily from a file under
// Application.persistentDataPath and written back by Flush.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, FileName); }
        }

        // Each entry is stored as [kind, text], kind being "s", "i", "f" or "b".
        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null)
                    return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var stored = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
                    foreach (var kv in stored)
                    {
                        string text = kv.Value[1];
                        switch (kv.Value[0])
                        {
                            case "i": values[kv.Key] = int.Parse(text, CultureInfo.InvariantCulture); break;
                            case "f": values[kv.Key] = float.Parse(text, CultureInfo.InvariantCulture); break;
                            case "b": values[kv.Key] = text == "1"; break;
                            default: values[kv.Key] = text; break;
                        }
                    }
                }
                return values;
            }
        }

        public static void Flush()
        {
            var stored = new Dictionary<string, string[]>();
            foreach (var kv in Values)
            {
                switch (kv.Value)
                {
                    case int i: stored[kv.Key] = new[] { "i", i.ToString(CultureInfo.InvariantCulture) }; break;
                    case float f: stored[kv.Key] = new[] { "f", f.ToString("R", CultureInfo.InvariantCulture) }; break;
                    case bool b: stored[kv.Key] = new[] { "b", b ? "1" : "0" }; break;
                    default: stored[kv.Key] = new[] { "s", (string)kv.Value }; break;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static string GetString(string key)
        {
            return Get(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
        }

        public static int GetInt(string key)
        {
            return Get(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static float GetFloat(string key)
        {
            return Get(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static bool GetBool(string key)
        {
            return Get(key, false);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetBool(string key, bool value)
        {
            Values[key] = value;
        }
    }
}
