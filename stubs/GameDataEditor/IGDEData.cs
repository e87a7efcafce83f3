// Stand-in for the Game Data Editor runtime's base class of generated data items: the item key and the members a generated class overrides.
using System.Collections.Generic;

namespace GameDataEditor
{
    public abstract class IGDEData
    {
        protected string _key;

        public string Key { get { return _key; } }

        // Only the key: the fields stay at their defaults until LoadFromDict or LoadFromSavedData fills them.
        protected IGDEData(string key)
        {
            _key = key;
        }

        public abstract Dictionary<string, object> SaveToDict();
        public abstract void UpdateCustomItems(bool rebuildKeyList);
        public abstract void LoadFromDict(string dataKey, Dictionary<string, object> dict);
        public abstract void LoadFromSavedData(string dataKey);
    }
}
