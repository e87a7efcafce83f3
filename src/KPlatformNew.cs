using System;
using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// The platform's services: sign-in and achievements through Social, restoring the Zen
    /// purchase through the store's billing. This build ships its data whole, with no expansion
    /// file to download.
    /// </summary>
    public static class KPlatformNew
    {
        public enum AchievementEnum
        {
            Curtain
        }

        public const string ZenProductId = "zen";

        // No expansion file is downloaded: the splash loads the game at once.
        public static readonly bool Obb_Download_FLag = false;

        public static bool LoginFlag
        {
            get { return Social.localUser.authenticated; }
        }

        /// <summary>
        /// Signs in; callback (may be null) gets whether it worked.
        /// </summary>
        public static void Login(Action<bool> callback)
        {
            Social.localUser.Authenticate(success =>
            {
                KLog.Log("Login " + (success ? "succeeded" : "failed"));
                if (callback != null) callback(success);
            });
        }

        public static void ShowAchievements()
        {
            Social.ShowAchievementsUI();
        }

        public static void CompleteAchievement(AchievementEnum achievement)
        {
            string id = "achievement_" + achievement.ToString().ToLowerInvariant();
            Social.ReportProgress(id, 100, success =>
            {
                KLog.Log("Achievement " + id + (success ? " reported" : " not reported"));
            });
        }

        /// <summary>
        /// Asks the store for the products owned. callback gets 0 when the Zen product is among
        /// them, 1 when it is not, -1 when the store failed; and the ids the store gave.
        /// </summary>
        public static void RestoreProducts(Action<int, object> callback)
        {
            Platform.Billing.RestorePurchases((success, productIds) =>
            {
                int code = -1;
                if (success)
                {
                    code = productIds != null && Array.IndexOf(productIds, ZenProductId) >= 0 ? 0 : 1;
                }
                if (callback != null) callback(code, productIds);
            });
        }

        /// <summary>
        /// Whether the expansion file is in place; always, since this build has none.
        /// </summary>
        public static bool ObbExistCheck()
        {
            return true;
        }
    }
}
