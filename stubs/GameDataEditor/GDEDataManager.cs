// Stand-in for the Game Data Editor runtime's data manager: item defaults from Resources JSON, saved values in PlayerPrefs.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace GameDataEditor
{
    public static class GDEDataManager
    {
        private const string SchemaField = "_gdeSchema";

        // item key -> its fields as read from the data file (the defaults).
        private static Dictionary<string, Dictionary<string, object>> _items = new Dictionary<string, Dictionary<string, object>>();
        // schema -> item keys, in file order, then registered ones.
        private static Dictionary<string, List<string>> _keysBySchema = new Dictionary<string, List<string>>();

        // Loads Resources/<dataFilePath> (a JSON object: item key -> object of fields with "_gdeSchema").
        // Replaces whatever was loaded or registered before. False when the file is missing.
        public static bool Init(string dataFilePath)
        {
            _items = new Dictionary<string, Dictionary<string, object>>();
            _keysBySchema = new Dictionary<string, List<string>>();
            TextAsset asset = Resources.Load<TextAsset>(dataFilePath);
            if (asset == null) return false;
            using (JsonDocument doc = JsonDocument.Parse(asset.text))
            {
                foreach (JsonProperty item in doc.RootElement.EnumerateObject())
                {
                    if (item.Value.ValueKind != JsonValueKind.Object) continue;
                    var fields = new Dictionary<string, object>();
                    foreach (JsonProperty field in item.Value.EnumerateObject()) fields[field.Name] = ToValue(field.Value);
                    _items[item.Name] = fields;
                    object schema;
                    if (fields.TryGetValue(SchemaField, out schema) && schema is string) AddKey((string)schema, item.Name);
                }
            }
            return true;
        }

        // The item's fields from the data file (defaults, without saved values); null and false when unknown.
        public static bool Get(string key, out Dictionary<string, object> data)
        {
            data = null;
            return key != null && _items.TryGetValue(key, out data);
        }

        // The keys of every item of a schema, in data-file order then registration order; an empty list when none.
        public static bool GetAllDataKeysBySchema(string schema, out List<string> keys)
        {
            List<string> found;
            bool any = _keysBySchema.TryGetValue(schema, out found);
            keys = any ? new List<string>(found) : new List<string>();
            return any;
        }

        // Records that an item of this schema exists under this key (items made in code, e.g. clones).
        public static void RegisterItem(string schema, string key)
        {
            AddKey(schema, key);
        }

        public static bool GetBool(string key, string field, bool defaultValue)
        {
            string prefsKey = PrefsKey(key, field);
            return PlayerPrefs.HasKey(prefsKey) ? PlayerPrefs.GetInt(prefsKey, 0) != 0 : defaultValue;
        }

        public static int GetInt(string key, string field, int defaultValue)
        {
            string prefsKey = PrefsKey(key, field);
            return PlayerPrefs.HasKey(prefsKey) ? PlayerPrefs.GetInt(prefsKey, 0) : defaultValue;
        }

        public static string GetString(string key, string field, string defaultValue)
        {
            string prefsKey = PrefsKey(key, field);
            return PlayerPrefs.HasKey(prefsKey) ? PlayerPrefs.GetString(prefsKey, "") : defaultValue;
        }

        public static void SetBool(string key, string field, bool value)
        {
            PlayerPrefs.SetInt(PrefsKey(key, field), value ? 1 : 0);
        }

        public static void SetInt(string key, string field, int value)
        {
            PlayerPrefs.SetInt(PrefsKey(key, field), value);
        }

        // A null text is saved as empty text.
        public static void SetString(string key, string field, string value)
        {
            PlayerPrefs.SetString(PrefsKey(key, field), value ?? "");
        }

        // Forgets the saved value, so the data file's value applies again.
        public static void ResetToDefault(string key, string field)
        {
            PlayerPrefs.DeleteKey(PrefsKey(key, field));
        }

        private static string PrefsKey(string key, string field)
        {
            return key + "_" + field;
        }

        private static void AddKey(string schema, string key)
        {
            List<string> keys;
            if (!_keysBySchema.TryGetValue(schema, out keys)) _keysBySchema[schema] = keys = new List<string>();
            if (!keys.Contains(key)) keys.Add(key);
        }

        private static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    int i;
                    return e.TryGetInt32(out i) ? (object)i : e.GetDouble();
                case JsonValueKind.Null: return null;
                default: return e.GetRawText();
            }
        }
    }
}
