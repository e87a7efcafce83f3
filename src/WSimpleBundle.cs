using System.Collections.Generic;

namespace Weltavex
{
    /// <summary>
    /// Named values handed to a timer's callback.
    /// </summary>
    public class WSimpleBundle
    {
        private readonly Dictionary<string, int> _intDic = new Dictionary<string, int>();

        public void SetInt(string key, int value)
        {
            _intDic[key] = value;
        }
    }
}
