// Stand-in for the engine's PlayerPrefs (kept in a file under persistentDataPath), Resources (files shipped
// under a Resources folder and assets the host registers; missing art is a blank placeholder) and WWW (a real
// HTTP GET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        static void Set<T>(Dictionary<string, T> d, string key, T value)
        {
            DeleteFrom(key);
            d[key] = value;
            // Every set writes the whole file at once, so values last without a Save call; Unity
            // keeps them in memory until Save or a normal quit.
            Save();
        }

        static void DeleteFrom(string key)
        {
            Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key);
        }

        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetFloat(string key, float value) => Set(Data.floats, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            DeleteFrom(key);
            Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>Where the shipped Resources folder is: beside the program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The host registers the assets its scene holds (not part of the engine's script API).</summary>
        public static void Register(string path, Object asset) => registered[path] = asset;

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var dir = Path.GetDirectoryName(Path.Combine(Root, path));
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            // A missing sprite, clip or texture comes back as a blank object named after the path
            // here, where Unity returns null.
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture2D))
            {
                var blank = (Object)Activator.CreateInstance(type, true);
                blank.name = Path.GetFileName(path);
                return blank;
            }
            return null;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url)
        {
            this.url = url;
            try
            {
                // The request runs to the end inside the constructor, blocking the caller for up
                // to the ten-second timeout, so isDone is true at once; Unity's WWW starts the
                // download and finishes it over later frames.
                using var response = client.GetAsync(url).GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                error = response.IsSuccessStatusCode ? null : ((int)response.StatusCode) + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                text = "";
                error = e.Message;
            }
        }

        public string url { get; }
        public string text { get; }
        public string error { get; }
        public bool isDone => true;
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public override bool keepWaiting => false;
        public void Dispose() { }
    }
}
