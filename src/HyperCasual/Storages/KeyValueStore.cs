/*
 * A named store of values kept as one JSON file. Each value is serialized on its own with
 * System.Text.Json (public fields included) and kept as JSON text under its key. Set writes the
 * file at once, except inside SetMultiKeysScope, which writes once when the outermost scope ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace HyperCasual.Storages
{
    public class KeyValueStore
    {
        // Read-only properties are skipped, so computed values such as ScoreSet.AverageScore are
        // not written.
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

        private readonly string path;
        private readonly Dictionary<string, string> values;
        private int scopeDepth;

        public static IKeyValueStoreRepository Repo
        {
            get { return ObjectStorage.Default; }
        }

        public static KeyValueStore Get(string name)
        {
            return Repo.Get(name);
        }

        internal KeyValueStore(string path)
        {
            this.path = path;
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public T Get<T>(string key)
        {
            string json;
            return values.TryGetValue(key, out json) ? JsonSerializer.Deserialize<T>(json, options) : default(T);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return HasKey(key) ? Get<int>(key) : defaultValue;
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            return HasKey(key) ? Get<float>(key) : defaultValue;
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            return HasKey(key) ? Get<bool>(key) : defaultValue;
        }

        public void Set<T>(string key, T value)
        {
            values[key] = JsonSerializer.Serialize<T>(value, options);
            if (scopeDepth == 0)
            {
                Save();
            }
        }

        public void SetMultiKeysScope(Action action)
        {
            scopeDepth++;
            action();
            scopeDepth--;
            if (scopeDepth == 0)
            {
                Save();
            }
        }

        public void Remove(string key)
        {
            values.Remove(key);
            Save();
        }

        public void RemoveAll()
        {
            values.Clear();
            Save();
        }

        /// <summary>
        /// Empties the store in memory only; ObjectStorage deletes the files.
        /// </summary>
        internal void Clear()
        {
            values.Clear();
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }
}
