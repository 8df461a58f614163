// Stand-in for the Unity engine (UnityEngine.Input, KeyCode): keys, mouse position and mouse movement as the host sets them (EngineHost.SetKey, SetMouse, SetMouseAxis).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The keys src reads, with Unity's numbers.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Home = 278,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
    }

    public static class Input
    {
        private struct Change
        {
            public bool down;
            public float value;
            public int frame;
        }

        private static readonly Dictionary<KeyCode, Change> keys = new Dictionary<KeyCode, Change>();
        private static readonly Dictionary<string, Change> mouseAxes = new Dictionary<string, Change>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.TryGetValue(key, out Change change) && change.down && change.frame == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keys.TryGetValue(key, out Change change) && !change.down && change.frame == Time.frameCount;
        }

        /// <summary>
        /// "Mouse X" / "Mouse Y": the movement of one frame, so a value set counts for the next frame only.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return mouseAxes.TryGetValue(axisName, out Change change) && change.frame == Time.frameCount ? change.value : 0f;
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            keys.TryGetValue(key, out Change change);
            if (change.down != down)
                keys[key] = new Change { down = down, frame = Time.frameCount + 1 };
        }

        internal static void SetMouseAxis(string axisName, float value)
        {
            mouseAxes[axisName] = new Change { value = value, frame = Time.frameCount + 1 };
        }

        internal static void Clear()
        {
            keys.Clear();
            mouseAxes.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
