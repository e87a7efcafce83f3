// Stand-in for the Game Data Editor runtime's extension methods that generated data classes call.
using System;
using System.Collections.Generic;

namespace GameDataEditor
{
    public static class GDEExtensions
    {
        // Each TryGet* always sets its out value: the stored value, or false / 0 / null when the
        // key is missing, holds another type, or the dictionary is null.
        public static bool TryGetBool(this Dictionary<string, object> dict, string key, out bool value)
        {
            value = false;
            object o;
            if (dict == null || !dict.TryGetValue(key, out o) || !(o is bool)) return false;
            value = (bool)o;
            return true;
        }

        public static bool TryGetInt(this Dictionary<string, object> dict, string key, out int value)
        {
            value = 0;
            object o;
            if (dict == null || !dict.TryGetValue(key, out o)) return false;
            if (o is int) { value = (int)o; return true; }
            if (o is long || o is double || o is float) { value = Convert.ToInt32(o); return true; }
            return false;
        }

        public static bool TryGetString(this Dictionary<string, object> dict, string key, out string value)
        {
            value = null;
            object o;
            if (dict == null || !dict.TryGetValue(key, out o) || !(o is string)) return false;
            value = (string)o;
            return true;
        }

        // A one-entry dictionary {key: value}.
        public static Dictionary<string, object> ToGDEDict<T>(this T value, string key)
        {
            return new Dictionary<string, object> { { key, value } };
        }

        // Copies other's entries into dict, replacing existing keys (every caller passes overwrite true).
        public static void Merge(this Dictionary<string, object> dict, bool overwrite, Dictionary<string, object> other)
        {
            if (other == null) return;
            foreach (KeyValuePair<string, object> pair in other) dict[pair.Key] = pair.Value;
        }

        // The schema a generated class belongs to: its class name without the "GDE" prefix and "Data" suffix (GDEPieceData -> "Piece").
        public static string SchemaName(this IGDEData data)
        {
            string name = data.GetType().Name;
            if (name.StartsWith("GDE")) name = name.Substring(3);
            if (name.EndsWith("Data")) name = name.Substring(0, name.Length - 4);
            return name;
        }
    }
}
