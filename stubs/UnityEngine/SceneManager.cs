// Stand-in for the Unity engine's scene manager (a host program, not rebuilt): the host builds
// the scenes that a scene file would hold.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        private static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// <summary>Destroys every object that DontDestroyOnLoad does not keep, then asks the host
        /// to build the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in EngineHost.liveObjects().Where(go => go && !go.kept && go.transform.parent == null))
                Object.Destroy(go);
            active = new Scene { name = sceneName };
            if (EngineHost.buildScene != null && EngineHost.buildScene(sceneName))
                sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            else
                Debug.LogWarning("Scene '" + sceneName + "' couldn't be loaded");
        }
    }
}
