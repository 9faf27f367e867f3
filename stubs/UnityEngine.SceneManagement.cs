// Stand-in for Unity's scene management (UnityEngine.SceneManagement): the one scene the host builds.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        // Objects marked DontDestroyOnLoad live outside the scene, as in Unity.
        public GameObject[] GetRootGameObjects() { return EngineHost.roots.Where(g => !g.dontDestroyOnLoad).ToArray(); }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            foreach (GameObject root in scene.GetRootGameObjects()) Object.Destroy(root);
            return new AsyncOperation();
        }
    }
}
