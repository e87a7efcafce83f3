// Stand-in for Unity's Resources, TextAsset and JsonUtility (no Unity here): text files under Resources/ beside the running assembly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// Loads Resources/<path>.<any extension>; only text assets exist here.
        public static T Load<T>(string path) where T : Object
        {
            // Only text assets load here, so any type but TextAsset or Object gives null, unlike
            // Unity, where Resources.Load also loads other assets such as textures, materials and
            // prefabs.
            if (typeof(T) != typeof(TextAsset) && typeof(T) != typeof(Object)) return null;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string hit = Directory.GetFiles(dir, file + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            if (hit == null) return null;
            return new TextAsset(File.ReadAllText(hit)) { name = file } as T;
        }
    }

    public static class JsonUtility
    {
        /// Fills public and [SerializeField] fields (lists, arrays, nested [Serializable] classes); properties are ignored.
        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return (T)Read(doc.RootElement, typeof(T));
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                var items = e.EnumerateArray().Select(x => Read(x, et)).ToList();
                Array a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in e.EnumerateArray()) list.Add(Read(x, t.GetGenericArguments()[0]));
                return list;
            }
            // Any class with a parameterless constructor is filled here, with no check for
            // [Serializable], unlike Unity's JsonUtility, which skips fields of types that are not
            // serializable.
            object obj = Activator.CreateInstance(t, true);
            if (e.ValueKind != JsonValueKind.Object) return obj;
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, Read(v, f.FieldType));
                }
            return obj;
        }
    }
}
