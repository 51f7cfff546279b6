// Stand-in for UnityEngine.SceneManagement: the loaded scenes are a plain list of names. Loading a scene
// alone destroys the live objects that were not kept with DontDestroyOnLoad.
using System.Collections.Generic;
using System.Linq;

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
        public static Scene GetActiveScene() => loaded.FirstOrDefault();

        public static void LoadScene(string sceneName)
        {
            foreach (var go in GameObject.live.Where(go => go.transform.parent == null && !go.persistent).ToList())
                Object.Destroy(go);
            loaded.Clear();
            loaded.Add(new Scene { name = sceneName });
        }

        /// <summary>Loads at once; the operation is already done when it is returned.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal System.Threading.Tasks.Task Task = System.Threading.Tasks.Task.CompletedTask;
        public bool isDone => Task.IsCompleted;
    }
}
