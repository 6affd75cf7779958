// Stand-in for the Unity engine: PlayerPrefs kept in a JSON file, JsonUtility with Unity's field rules,
// Resources.Load of text assets next to the program, ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>Kept in playerprefs.json in the working folder, or the file named by UNITY_PLAYERPREFS.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JToken> values;
        private static string loadedFrom;

        public static string FilePath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.json") : p;
            }
        }

        private static Dictionary<string, JToken> Values
        {
            get
            {
                var path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(path)) ?? new Dictionary<string, JToken>()
                        : new Dictionary<string, JToken>();
                }
                return values;
            }
        }

        /// <summary>
        /// Every change writes the whole file at once here, while Unity keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        private static void Set(string key, JToken value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
        public static void SetFloat(string key, float value) { Set(key, new JValue(value)); }
        public static void SetString(string key, string value) { Set(key, new JValue(value)); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            JToken v;
            return Values.TryGetValue(key, out v) && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            JToken v;
            return Values.TryGetValue(key, out v) && (v.Type == JTokenType.Float || v.Type == JTokenType.Integer) ? v.Value<float>() : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            JToken v;
            return Values.TryGetValue(key, out v) && v.Type == JTokenType.String ? v.Value<string>() : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented)); }
    }

    /// <summary>Public fields and [SerializeField] ones, as Unity serialises them; no properties.</summary>
    public static class JsonUtility
    {
        private class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (Cloner.IsSerialized(f)) list.Add(f);
                    }
                }
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, settings);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.json or .txt next to the program.</summary>
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>
        /// Without a type this stub loads a TextAsset, unlike Unity, which loads an asset of any
        /// type at the path.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
        public static Object Load(string path, Type type)
        {
            // Only text assets are found here, read from a Resources folder beside the program,
            // and any other type gives null, unlike Unity, which also loads sprites, prefabs and
            // other assets.
            if (!typeof(TextAsset).IsAssignableFrom(type)) return null;
            foreach (var ext in new[] { ".json", ".txt", "" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
        /// <summary>
        /// Does nothing here, unlike Unity, which frees assets nothing refers to.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            var m = type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == 0) m.Invoke(so, null);
            var e = type.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (e != null && e.GetParameters().Length == 0) e.Invoke(so, null);
            return so;
        }
    }
}
