// Stand-in for the Unity engine (UnityEngine.EventSystems.EventSystem): keeps the selected GameObject; current is the last enabled one.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        [NonSerialized] private GameObject selected;

        /// <summary>
        /// The last enabled EventSystem; one is made when the scene holds none.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(system => system == null);
                if (systems.Count == 0)
                {
                    EventSystem made = new GameObject("EventSystem").AddComponent<EventSystem>();
                    if (!systems.Contains(made))
                        systems.Add(made);
                }
                return systems[systems.Count - 1];
            }
        }

        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        internal override void EngineEnable()
        {
            systems.Remove(this);
            systems.Add(this);
        }

        internal override void EngineDisable()
        {
            systems.Remove(this);
        }
    }
}
