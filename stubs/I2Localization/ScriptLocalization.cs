// Stand-in for the I2 Localization package's term lookup: terms read from Resources "I2Languages" (CSV: Key, then a column per language code).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        // term -> (language code -> text); null until the CSV has been read.
        private static Dictionary<string, Dictionary<string, string>> _terms;

        // The term's text in the current language; else en-US; else the term itself.
        public static string Get(string term)
        {
            Load();
            Dictionary<string, string> row;
            if (term == null || _terms == null || !_terms.TryGetValue(term, out row)) return term;
            string text;
            if (row.TryGetValue(LocalizationManager.CurrentLanguageCode, out text) && text.Length > 0) return text;
            if (row.TryGetValue(LocalizationManager.DefaultLanguageCode, out text) && text.Length > 0) return text;
            return term;
        }

        public static class Guide
        {
            public static string CannotInput { get { return Get("Guide/CannotInput"); } }
            public static string GuideHint { get { return Get("Guide/GuideHint"); } }
            public static string Up { get { return Get("Guide/Up"); } }
            public static string Down { get { return Get("Guide/Down"); } }
            public static string Left { get { return Get("Guide/Left"); } }
            public static string Right { get { return Get("Guide/Right"); } }
        }

        private static void Load()
        {
            if (_terms != null) return;
            TextAsset asset = Resources.Load<TextAsset>("I2Languages");
            if (asset == null) return;
            List<List<string>> rows = ParseCsv(asset.text);
            _terms = new Dictionary<string, Dictionary<string, string>>();
            if (rows.Count == 0) return;
            List<string> header = rows[0];
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> cells = rows[r];
                if (cells.Count == 0 || cells[0].Length == 0) continue;
                var row = new Dictionary<string, string>();
                for (int c = 1; c < cells.Count && c < header.Count; c++) row[header[c].Trim()] = cells[c];
                _terms[cells[0]] = row;
            }
        }

        // RFC 4180 style: commas split fields; a quoted field may hold commas, line breaks and "" for a quote.
        private static List<List<string>> ParseCsv(string csv)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            csv = csv.TrimStart('\uFEFF');
            for (int i = 0; i < csv.Length; i++)
            {
                char ch = csv[i];
                if (quoted)
                {
                    if (ch != '"') field.Append(ch);
                    else if (i + 1 < csv.Length && csv[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (ch == '\r') { }
                else if (ch == '\n')
                {
                    row.Add(field.ToString()); field.Clear();
                    rows.Add(row); row = new List<string>();
                }
                else field.Append(ch);
            }
            if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
            return rows;
        }
    }
}
