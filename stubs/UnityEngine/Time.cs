// Stand-in for Unity's Time, Application, Screen, SystemInfo and Debug (no Unity here): a virtual clock the Engine advances.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static double s_time, s_fixedTime, s_unscaledTime, s_realtime;
        static float s_deltaTime, s_unscaledDeltaTime, s_timeScale = 1f;
        static bool s_inFixed;

        public static float time => (float)(s_inFixed ? s_fixedTime : s_time);
        public static float deltaTime => s_inFixed ? fixedDeltaTime : s_deltaTime;
        public static float unscaledDeltaTime => s_unscaledDeltaTime;
        public static float unscaledTime => (float)s_unscaledTime;
        /// <summary>
        /// Advanced only by the frame lengths the Engine passes to Advance, unlike Unity, where
        /// this is measured from the real clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_realtime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = Math.Max(0f, value); }
        }

        internal static void Advance(double frame)
        {
            frameCount++;
            s_unscaledDeltaTime = (float)frame;
            s_unscaledTime += frame;
            s_realtime += frame;
            s_deltaTime = (float)(frame * s_timeScale);
            s_time += frame * s_timeScale;
        }

        /// True (and inside the step) while fixed time lags game time by a whole step.
        internal static bool NextFixedStep()
        {
            if (s_fixedTime + fixedDeltaTime > s_time + 1e-6) return false;
            s_fixedTime += fixedDeltaTime;
            s_inFixed = true;
            return true;
        }

        internal static void EndFixedStep() => s_inFixed = false;

        internal static void Reset()
        {
            s_time = s_fixedTime = s_unscaledTime = s_realtime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0f;
            s_timeScale = 1f;
            s_inFixed = false;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always false in this stub, unlike Unity, which gives true while running in the editor.
        /// </summary>
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;

        /// Stand-in only: every address OpenURL was given, in order.
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            OpenedURLs.Add(url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 here, unlike Unity, where these report the
        /// actual screen or window.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    public static class SystemInfo
    {
        /// The player's tilt command plays the device's gyroscope.
        public static bool supportsGyroscope => true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
