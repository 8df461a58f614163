// Stand-in for the Unity engine (UnityEngine.Application): Quit and OpenURL are only recorded on EngineHost.
namespace UnityEngine
{
    public static class Application
    {
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
        }
    }
}
