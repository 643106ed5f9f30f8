// Stand-in for UnityEngine.Resources, TextAsset and PlayerPrefs.
// Resources read the build output's Resources/ folder, where the build merges every part's Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) => this.text = text;
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text ?? "");
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        static string Find(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var stem = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem || Path.GetFileName(f) == stem);
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            var file = Find(path);
            if (file == null) return null;
            var text = File.ReadAllText(file);
            Object asset;
            if (type == typeof(TextAsset) || type == typeof(Object)) asset = new TextAsset(text);
            else return null;
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }

    /// <summary>Kept as JSON in persistentDataPath/PlayerPrefs.json, written on each change (Unity writes
    /// them at the latest when the player quits, which a host here never does).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));

        /// <summary>Forgets the values held in memory, so the next read goes to the file (for a new session).</summary>
        public static void Reload() => values = null;
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class PreserveAttribute : Attribute
    {
    }
}
