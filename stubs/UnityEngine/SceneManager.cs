// Stand-in for UnityEngine.SceneManagement: scenes are Actions registered by the start that build their root objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string m_name;
        public string name => m_name;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> s_scenes = new List<(string, Action)>();
        static Scene s_active;
        static (string name, AsyncOperation op)? s_pending;


        /// For the start: registers the Action that builds the named scene's root objects.
        public static void RegisterScene(string name, Action build) { s_scenes.RemoveAll(s => s.name == name); s_scenes.Add((name, build)); }
        internal static int IndexOf(string name) => s_scenes.FindIndex(s => s.name == name);

        public static Scene GetActiveScene() => s_active;

        /// Loads at the end of the current frame (Unity loads a LoadScene call on the next frame too).
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (IndexOf(sceneName) < 0) { Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings"); return null; }
            var op = new AsyncOperation();
            s_pending = (sceneName, op);
            return op;
        }

        /// Runs the pending load (called by PlayerLoop at the end of a frame): destroys the scene's root objects
        /// that are not kept by DontDestroyOnLoad, then builds the new scene.
        internal static void RunPendingLoad()
        {
            if (s_pending == null) return;
            var (name, op) = s_pending.Value;
            s_pending = null;
            LoadNow(name);
            op.SetDone();
        }

        /// Loads a scene right away (the start uses it for the first scene).
        public static void LoadNow(string name)
        {
            PlayerLoop.DestroySceneObjects();
            s_active = new Scene { m_name = name };
            s_scenes[IndexOf(name)].build();
        }
    }
}
