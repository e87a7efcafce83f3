// Stand-in for Unity's Social API (no Unity here): no sign-in service exists, so every answer is false; calls are recorded.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// Stand-in only: "Authenticate", "ShowAchievementsUI", "ReportProgress <id> <progress>".
        public static readonly List<string> Calls = new List<string>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ShowAchievementsUI() => Calls.Add("ShowAchievementsUI");

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Calls.Add("ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            callback?.Invoke(false);
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated => false;

            public void Authenticate(Action<bool> callback)
            {
                Calls.Add("Authenticate");
                callback?.Invoke(false);
            }
        }
    }
}
