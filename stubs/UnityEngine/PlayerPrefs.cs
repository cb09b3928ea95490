// Stand-in for UnityEngine.PlayerPrefs: typed values kept in memory, written as a JSON object to FilePath on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which saves on application quit, nothing is written when the program exits;
    /// values reach disk only through Save, and only while FilePath is set.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        static string _filePath;

        /// <summary>Stand-in only: the file the values are read from and saved to (null: memory only).</summary>
        public static string FilePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                _values.Clear();
                if (value == null || !File.Exists(value)) return;
                foreach (var p in JObject.Parse(File.ReadAllText(value)).Properties())
                {
                    switch (p.Value.Type)
                    {
                        case JTokenType.Integer: _values[p.Name] = (int)p.Value; break;
                        case JTokenType.Float: _values[p.Name] = (float)p.Value; break;
                        default: _values[p.Name] = (string)p.Value; break;
                    }
                }
            }
        }

        public static void SetInt(string key, int value) => _values[key] = value;
        public static void SetFloat(string key, float value) => _values[key] = value;
        public static void SetString(string key, string value) => _values[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => _values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static void DeleteKey(string key) => _values.Remove(key);
        public static void DeleteAll() => _values.Clear();

        public static void Save()
        {
            if (_filePath == null) return;
            var o = new JObject();
            foreach (var kv in _values)
            {
                switch (kv.Value)
                {
                    case int i: o[kv.Key] = i; break;
                    case float f: o[kv.Key] = new JRaw(((double)f).ToString("0.0######", CultureInfo.InvariantCulture)); break;
                    default: o[kv.Key] = (string)kv.Value; break;
                }
            }
            File.WriteAllText(_filePath, o.ToString(Formatting.Indented));
        }

        internal static void Reset()
        {
            _filePath = null;
            _values.Clear();
        }
    }
}
