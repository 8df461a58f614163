// Stand-in for the Unity engine (UnityEngine.Cursor): the lock mode and visibility are only kept.
namespace UnityEngine
{
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
