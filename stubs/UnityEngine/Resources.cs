// Stand-in for UnityEngine.Resources and TextAsset: Load<TextAsset> reads <path>.txt; Load builds a ScriptableObject from <path>.json under a "Resources" folder
// beside the running program. The JSON's properties fill the object's serialized fields; its class is named by
// an optional "$type" property, else by the file's name. The same object comes back until it is destroyed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        static Resources() => EngineHost.OnReset += _loaded.Clear;

        public static T Load<T>(string path) where T : Object => typeof(T) == typeof(TextAsset) ? (T)(Object)LoadText(path) : Load(path) as T;

        static TextAsset LoadText(string path)
        {
            var file = Folders().Select(f => Path.Combine(f, path.Trim('/') + ".txt")).FirstOrDefault(File.Exists);
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        public static Object Load(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (_loaded.TryGetValue(path, out var cached) && cached != null) return cached;
            var file = Folders().Select(f => Path.Combine(f, path + ".json")).FirstOrDefault(File.Exists);
            if (file == null) return null;
            var json = JObject.Parse(File.ReadAllText(file));
            var typeName = (string)json["$type"] ?? Path.GetFileName(path);
            json.Remove("$type");
            var type = FindType(typeName);
            if (type == null)
            {
                Debug.LogError("Resources.Load: no ScriptableObject class " + typeName + " for " + file);
                return null;
            }
            var so = ScriptableObject.CreateInstance(type);
            JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new SerializedFields() }).Populate(json.CreateReader(), so);
            so.name = Path.GetFileName(path);
            _loaded[path] = so;
            return so;
        }

        static IEnumerable<string> Folders() =>
            new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(Resources).Assembly.Location) }
                .Where(d => !string.IsNullOrEmpty(d)).Select(d => Path.Combine(d, "Resources")).Distinct();

        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
            .FirstOrDefault(t => typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && (t.FullName == name || t.Name == name));

        /// <summary>Reads and writes the fields Unity serializes: public or [SerializeField] ones, not [NonSerialized]
        /// ones nor references to engine objects (assets are not in the data file).</summary>
        class SerializedFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly
                            && !typeof(Object).IsAssignableFrom(f.FieldType)));
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
