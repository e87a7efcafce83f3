// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (no Unity here): scenes are build actions the player registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static string s_pending;

        /// Stand-in only: the code that builds a scene's objects.
        public static void Register(string name, Action build) => s_scenes[name] = build;

        /// Unloads the current scene (DontDestroyOnLoad roots stay) and builds the named one now.
        public static void LoadScene(string name)
        {
            if (!s_scenes.TryGetValue(name, out Action build))
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            Engine.UnloadScene();
            Engine.Build(build);
        }

        /// Loads the scene at the end of the current frame.
        public static void LoadSceneAsync(string name) => s_pending = name;

        internal static void FlushPending()
        {
            if (s_pending == null) return;
            string name = s_pending;
            s_pending = null;
            LoadScene(name);
        }

        internal static void ClearPending() => s_pending = null;
    }
}
