/*
 * Stores the SDK's data in two places: key-value entries in Unity PlayerPrefs, with objects saved
 * as JSON strings, and text, byte or JSON files under Application.persistentDataPath, with every
 * path taken as relative. Writes go through FullPath, which creates missing folders. Reads check
 * Exists first, so a missing file reads as null or default.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace BraroNia.Services.Core.Libs
{
    /// <summary>
    /// The SDK's storage: values in PlayerPrefs (objects as JSON), files under
    /// Application.persistentDataPath.
    /// </summary>
    public class ConcreteDataFileAgent : IDataAgent, IFileAgent
    {
        public float GetFloat(string key, float default_value) => PlayerPrefs.GetFloat(key, default_value);
        public int GetInt(string key, int default_value) => PlayerPrefs.GetInt(key, default_value);
        public string GetString(string key, string default_value) => PlayerPrefs.GetString(key, default_value);
        public bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
        public void Save() => PlayerPrefs.Save();
        /// <summary>
        /// Clears every PlayerPrefs key, including keys not written through this class; files are
        /// left untouched.
        /// </summary>
        public void DeleteData() => PlayerPrefs.DeleteAll();

        /// <summary>
        /// A missing key, or one whose value is not JSON of T, gives default(T).
        /// </summary>
        public T GetObject<T>(string key)
        {
            // A missing key returns the null default, which the empty check treats the same as an
            // empty stored string.
            var json = PlayerPrefs.GetString(key, null);
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException)
            {
                return default;
            }
        }

        public void SetObject<T>(string key, T t) => PlayerPrefs.SetString(key, JsonConvert.SerializeObject(t));

        public string InternalPersistentPath => Application.persistentDataPath;

        string FullPath(string path)
        {
            var full = Path.Combine(InternalPersistentPath, path);
            // Creates the parent folders on every write, so "saves/a.json" works on first use. A
            // rooted path replaces the base folder, because Path.Combine keeps its second argument
            // when that argument is rooted.
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            return full;
        }

        public void WriteFile(string path, string contents) => File.WriteAllText(FullPath(path), contents);
        public string ReadFile(string path) => Exists(path) ? File.ReadAllText(FullPath(path)) : null;
        public void WriteByte(string path, byte[] contents) => File.WriteAllBytes(FullPath(path), contents);
        public byte[] ReadByte(string path) => Exists(path) ? File.ReadAllBytes(FullPath(path)) : null;
        /// <summary>
        /// obj must be a T, otherwise the cast throws InvalidCastException before anything is
        /// written.
        /// </summary>
        public void WriteObject<T>(object obj, string path) => WriteFile(path, JsonConvert.SerializeObject((T)obj));

        public T ReadObject<T>(string path)
        {
            var json = ReadFile(path);
            // A missing file gives default(T), but unlike GetObject, malformed JSON here is not
            // caught and throws.
            return json == null ? default : JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Combines the path without FullPath, so checking for a file never creates folders.
        /// </summary>
        public bool Exists(string path) => File.Exists(Path.Combine(InternalPersistentPath, path));

        public void DeleteFile(string path)
        {
            if (Exists(path))
            {
                File.Delete(FullPath(path));
            }
        }
    }
}
