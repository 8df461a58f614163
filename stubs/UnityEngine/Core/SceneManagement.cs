// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders the host registers.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;

        public string name => m_Name;
        public int buildIndex => m_BuildIndex;
        public bool IsValid() => m_Name != null;
    }

    public static class SceneManager
    {
        /// Loads at the end of the current frame, as the engine does.
        public static void LoadScene(int sceneBuildIndex) => EngineHost.s_PendingScene = EngineHost.FindScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => EngineHost.s_PendingScene = EngineHost.FindScene(sceneName);
        public static Scene GetActiveScene() => EngineHost.s_ActiveScene;
    }
}
