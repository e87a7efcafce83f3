// Stand-in for the app store's billing service (no store here): restoring purchases answers with the products a test said are owned.
using System;
using System.Collections.Generic;

namespace Platform
{
    public static class Billing
    {
        private static readonly List<string> _owned = new List<string>();

        public static void RestorePurchases(Action<bool, string[]> callback)
        {
            if (callback != null) callback(true, _owned.ToArray());
        }

        public static void OwnForTest(params string[] productIds)
        {
            foreach (string id in productIds)
                if (!_owned.Contains(id)) _owned.Add(id);
        }

        public static void Clear()
        {
            _owned.Clear();
        }
    }
}
