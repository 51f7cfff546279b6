// Stand-in for UnityEngine.SceneManagement: the loaded scenes are a plain list of names.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        static readonly List<Scene> loaded = new List<Scene>();

        public static Scene GetSceneByName(string name) => loaded.Find(scene => scene.name == name);

        public static void LoadScene(string sceneName)
        {
            loaded.Clear();
            loaded.Add(new Scene { name = sceneName });
        }
    }
}
