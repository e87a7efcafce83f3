// Test harness: builds the Fly scene the way the player does, on a fresh profile, and drives it.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Weltavex.Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Weltavex.Tests
{
    public static class Fly
    {
        /// A fresh profile (or, with keepPrefs, a restart on the same one), the Fly scene built as the
        /// player builds it, and 4 s (or the given seconds) to reach the menu.
        /// With scene "Splash" it starts as the player does.
        public static void Boot(int seed = 7, bool keepPrefs = false, float seconds = 4f, string scene = "Fly")
        {
            Engine.Reset();
            if (!keepPrefs)
            {
                PlayerPrefs.FilePath = null;
                PlayerPrefs.DeleteAll();
            }
            Platform.Billing.Clear();
            UnityEngine.Random.InitState(seed);
            // The player loads Fly once; here each test loads it again, so handlers left on static
            // events by the previous test's scene are dropped.
            foreach (Type t in typeof(GameManager).Assembly.GetTypes())
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            // A new process starts without the previous run's pending Zen unlock flash.
            MainWidget.UnlockShowFlag = false;
            Scenes.Register();
            SceneManager.LoadScene(scene);
            Engine.Run(seconds);
        }

        public static GameObject Find(string path)
        {
            GameObject go = Engine.FindPath(path);
            Assert.True(go != null, "nothing at " + path);
            return go;
        }

        public static bool Click(string path) => UIInput.Click(Find(path));
    }
}
