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
        /// A fresh profile, the Fly scene built as the player builds it, and 4 s to reach the menu.
        public static void Boot(int seed = 7)
        {
            Engine.Reset();
            PlayerPrefs.FilePath = null;
            PlayerPrefs.DeleteAll();
            Platform.Billing.Clear();
            UnityEngine.Random.InitState(seed);
            // The player loads Fly once; here each test loads it again, so handlers left on static
            // events by the previous test's scene are dropped.
            foreach (Type t in typeof(GameManager).Assembly.GetTypes())
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            Scenes.Register();
            SceneManager.LoadScene("Fly");
            Engine.Run(4);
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
