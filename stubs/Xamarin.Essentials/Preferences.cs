// Stand-in for Xamarin.Essentials Preferences: values kept in preferences.json in the data folder.
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        internal const string DefaultSharedName = "default";
        static readonly object Gate = new object();
        static JsonObject _root;
        static string _rootPath;

        public static bool ContainsKey(string key) => ContainsKey(key, DefaultSharedName);

        public static void Remove(string key) => Remove(key, DefaultSharedName);

        public static void Clear() => Clear(DefaultSharedName);

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, DefaultSharedName);

        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, DefaultSharedName);

        public static int Get(string key, int defaultValue) => Get(key, defaultValue, DefaultSharedName);

        public static DateTime Get(string key, DateTime defaultValue) => Get(key, defaultValue, DefaultSharedName);

        public static void Set(string key, string value) => Set(key, value, DefaultSharedName);

        public static void Set(string key, bool value) => Set(key, value, DefaultSharedName);

        public static void Set(string key, int value) => Set(key, value, DefaultSharedName);

        public static void Set(string key, DateTime value) => Set(key, value, DefaultSharedName);

        internal static bool ContainsKey(string key, string sharedName)
        {
            lock (Gate)
            {
                return Shared(sharedName).ContainsKey(key);
            }
        }

        internal static void Remove(string key, string sharedName)
        {
            lock (Gate)
            {
                if (Shared(sharedName).Remove(key))
                {
                    Save();
                }
            }
        }

        internal static void Clear(string sharedName)
        {
            lock (Gate)
            {
                Shared(sharedName).Clear();
                Save();
            }
        }

        internal static T Get<T>(string key, T defaultValue, string sharedName)
        {
            lock (Gate)
            {
                if (!Shared(sharedName).TryGetPropertyValue(key, out var node) || node == null)
                {
                    return defaultValue;
                }
                try
                {
                    if (typeof(T) == typeof(DateTime))
                    {
                        // kept as round-trip text
                        return (T)(object)DateTime.Parse(node.GetValue<string>(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                    }
                    return node.GetValue<T>();
                }
                catch (Exception)
                {
                    return defaultValue; // stored under another type
                }
            }
        }

        internal static void Set<T>(string key, T value, string sharedName)
        {
            lock (Gate)
            {
                var shared = Shared(sharedName);
                if (value == null)
                {
                    shared.Remove(key); // as Essentials: a null value removes the key
                }
                else
                {
                    shared[key] = value is DateTime time ? JsonValue.Create(time.ToString("o", CultureInfo.InvariantCulture)) : JsonValue.Create(value);
                }
                Save();
            }
        }

        static string FilePath => Path.Combine(DataFolder.Path, "preferences.json");

        // one object per shared name, each holding the keys
        static JsonObject Shared(string sharedName)
        {
            var path = FilePath;
            if (_root == null || _rootPath != path)
            {
                _root = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new JsonObject() : new JsonObject();
                _rootPath = path;
            }
            if (!(_root[sharedName] is JsonObject shared))
            {
                _root[sharedName] = shared = new JsonObject();
            }
            return shared;
        }

        static void Save()
        {
            var temp = _rootPath + ".tmp";
            File.WriteAllText(temp, _root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            File.Move(temp, _rootPath, true);
        }
    }
}
