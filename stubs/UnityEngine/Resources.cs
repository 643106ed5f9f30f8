// Stand-in for UnityEngine.Resources, TextAsset and PlayerPrefs.
// Resources read the build output's Resources/ folder, where the build copies BraroNia.Services/Resources/.
// Assets are data there: a prefab is a JSON tree (Prefab.cs), a ScriptableObject is its fields as JSON, a sprite is a
// blank placeholder named after its file, and a sprite sheet is a JSON list of its sprites' names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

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

        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>As in Unity, loading the same asset again gives the same object.</summary>
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out var cached) && cached) return cached;
            var file = Find(path);
            if (file == null) return null;
            var name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            if (type == typeof(Sprite)) asset = new Sprite();
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
                asset = (Object)JsonConvert.DeserializeObject(File.ReadAllText(file), type);
            else if ((type == typeof(GameObject) || type == typeof(Object)) && Prefab.Read(file) is JObject tree) asset = Prefab.Build(tree);
            else if (type == typeof(TextAsset) || type == typeof(Object)) asset = new TextAsset(File.ReadAllText(file));
            else return null;
            if (asset == null) return null;
            asset.name = name;
            return loaded[(path, type)] = asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var file = Find(path);
            if (typeof(T) != typeof(Sprite) || file == null) return Load<T>(path) is T one ? new[] { one } : new T[0];
            return JsonConvert.DeserializeObject<string[]>(File.ReadAllText(file)).Select(n => (T)(Object)new Sprite { name = n }).ToArray();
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
