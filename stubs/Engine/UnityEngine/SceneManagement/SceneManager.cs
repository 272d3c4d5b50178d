// Stand-in for the engine's scene loading (UnityEngine.SceneManagement): scenes are built in code by
// builders that the program registers by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static string _pending;
        private static Scene _active;

        /// <summary>
        /// For the program that plays the engine's part: the code that builds a scene.
        /// </summary>
        public static void Register(string sceneName, Action builder) => Builders[sceneName] = builder;

        public static Scene GetActiveScene() => _active;

        /// <summary>
        /// A name or a path such as "Scenes/City"; the load happens at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            string name = sceneName.Split('/').Last();
            if (!Builders.ContainsKey(name))
            {
                throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
            }

            _pending = name;
        }

        internal static void LoadPending(bool cancel = false)
        {
            if (cancel)
            {
                _pending = null;
            }

            if (_pending == null)
            {
                return;
            }

            string name = _pending;
            _pending = null;
            foreach (GameObject root in Engine.RootObjects.ToList())
            {
                if (!root.KeptOnLoad)
                {
                    Engine.DestroyNow(root);
                }
            }

            Engine.Building = true;
            try
            {
                _active = new Scene { name = name };
                Builders[name]();
            }
            finally
            {
                Engine.WakeScene();
            }
        }
    }
}
