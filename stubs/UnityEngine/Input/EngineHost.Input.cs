// Stand-in for the Unity engine: the host's side of device input, pointer clicks, saved preferences and application requests.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        private static string playerPrefsFolder;

        /// <summary>
        /// Where PlayerPrefs keeps its file; by default a folder under the user's local application data.
        /// </summary>
        public static string PlayerPrefsFolder
        {
            get
            {
                if (playerPrefsFolder == null)
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    playerPrefsFolder = Path.Combine(root == "" ? Directory.GetCurrentDirectory() : root, "UnityStandIn", "PlayerPrefs");
                }
                return playerPrefsFolder;
            }
            set { playerPrefsFolder = value; }
        }

        /// <summary>
        /// Set by Application.Quit.
        /// </summary>
        public static bool QuitRequested { get; set; }

        /// <summary>
        /// Every url given to Application.OpenURL, in order.
        /// </summary>
        public static List<string> OpenedUrls { get; } = new List<string>();

        /// <summary>
        /// Presses or releases a key; the change belongs to the next frame.
        /// </summary>
        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetMouse(Vector3 position)
        {
            Input.mousePosition = position;
        }

        /// <summary>
        /// Mouse movement ("Mouse X" / "Mouse Y") read by Input.GetAxis during the next frame only.
        /// </summary>
        public static void SetMouseAxis(string axisName, float value)
        {
            Input.SetMouseAxis(axisName, value);
        }

        /// <summary>
        /// Forgets keys, mouse and application requests; for EngineHost.Reset, since frame numbers start over.
        /// </summary>
        internal static void ResetInput()
        {
            Input.Clear();
            QuitRequested = false;
            OpenedUrls.Clear();
        }

        /// <summary>
        /// A pointer click on an active GameObject: OnPointerClick on each of its enabled click handlers
        /// (a Button invokes onClick, a Toggle flips isOn, when interactable).
        /// </summary>
        public static void Click(GameObject target)
        {
            if (!target.activeInHierarchy)
                return;
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component is IPointerClickHandler handler && (!(component is Behaviour behaviour) || behaviour.enabled))
                    handler.OnPointerClick(eventData);
            }
        }
    }
}
