// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): a scene is a builder that the host
// registers by name; loading one drops every object, coroutine and tween and builds the scene anew.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects() => GameObject.scene.Where(g => g.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static Scene active;

        public static void AddScene(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string name)
        {
            EngineLoop.Clear();
            active = new Scene { name = name };
            builders[name]();
        }
    }
}
