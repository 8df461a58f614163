// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders the host registers.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name => m_Name;
    }

    public static class SceneManager
    {
        /// Loads at the end of the current frame, as the engine does.
        public static void LoadScene(int sceneBuildIndex) => EngineHost.s_PendingScene = EngineHost.FindScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => EngineHost.s_PendingScene = EngineHost.FindScene(sceneName);
        public static Scene GetActiveScene() => EngineHost.s_ActiveScene;
    }
}
