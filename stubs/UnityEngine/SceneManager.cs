// Stand-in for Unity's scene manager: scenes are builders that the host registers in build order;
// a load takes effect at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
        public static void LoadScene(string sceneName) { LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName)); }

        public static Scene GetActiveScene()
        {
            int index = Engine.activeScene;
            return new Scene { buildIndex = index, name = index < 0 ? "" : Engine.scenes[index].name };
        }

        internal static void OnLoaded()
        {
            if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
