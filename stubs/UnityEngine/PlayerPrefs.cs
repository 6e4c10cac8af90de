// Stand-in for UnityEngine.PlayerPrefs: a key/value store kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, string[]> store;   // key -> [type, value]; type is "int", "float" or "string"
        static string file;

        static Dictionary<string, string[]> Store
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, FileName);
                if (store == null || file != path) Load(path);
                return store;
            }
        }

        static void Load(string path)
        {
            file = path;
            store = new Dictionary<string, string[]>();
            if (!File.Exists(path)) return;
            try { store = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) ?? store; }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: can't read " + path + ": " + e.Message); }
        }

        internal static void Forget() { store = null; file = null; }

        /// <summary>
        /// Each SetInt, SetFloat or SetString writes the whole file at once through Save, unlike
        /// Unity, which keeps changes in memory until Save or a normal quit.
        /// </summary>
        static void Set(string key, string type, string value)
        {
            Store[key] = new[] { type, value };
            Save();
        }

        static string Get(string key, string type)
        {
            return Store.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;
        }

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
        {
            var v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
        {
            var v = Get(key, "float");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;

        public static bool HasKey(string key) => Store.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Store.Remove(key)) Save();
        }

        public static void Save()
        {
            var s = Store;
            File.WriteAllText(file, JsonSerializer.Serialize(s));
        }
    }
}
