// Stand-in for Unity's PlayerPrefs (no Unity here): a key/value store kept in memory and, when a path is set, in a file
// of `type<TAB>key<TAB>value` lines (type i, f or s; tab, newline and backslash escaped).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, (char type, string value)> s_data = new Dictionary<string, (char, string)>();
        static string s_path;

        /// Stand-in only: the file behind the store; setting it loads that file when it exists.
        public static string FilePath
        {
            get { return s_path; }
            set
            {
                s_path = value;
                if (value == null) return;
                s_data.Clear();
                if (!File.Exists(value)) return;
                foreach (string line in File.ReadAllLines(value))
                {
                    string[] p = line.Split('\t');
                    if (p.Length == 3 && p[0].Length == 1) s_data[Unescape(p[1])] = (p[0][0], Unescape(p[2]));
                }
            }
        }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void SetInt(string key, int value) => s_data[key] = ('i', value.ToString(Inv));
        public static void SetFloat(string key, float value) => s_data[key] = ('f', value.ToString("R", Inv));
        public static void SetString(string key, string value) => s_data[key] = ('s', value ?? "");

        public static int GetInt(string key, int defaultValue = 0) =>
            s_data.TryGetValue(key, out var e) && e.type == 'i' ? int.Parse(e.value, Inv) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            s_data.TryGetValue(key, out var e) && e.type == 'f' ? float.Parse(e.value, Inv) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            s_data.TryGetValue(key, out var e) && e.type == 's' ? e.value : defaultValue;

        public static bool HasKey(string key) => s_data.ContainsKey(key);
        public static void DeleteKey(string key) => s_data.Remove(key);
        public static void DeleteAll() => s_data.Clear();

        public static void Save()
        {
            // Without a FilePath, nothing is stored between runs in this stub, while Unity always
            // saves to its platform store.
            if (s_path == null) return;
            var sb = new StringBuilder();
            foreach (var kv in s_data)
                sb.Append(kv.Value.type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
            File.WriteAllText(s_path, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
