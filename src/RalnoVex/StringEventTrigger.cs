using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    public class StringEventTrigger : MonoBehaviour
    {
        public List<StringAction> events = new List<StringAction>();

        /// <summary>
        /// Without a break the last entry with a matching name wins; with no match, nothing
        /// happens.
        /// </summary>
        public void TriggerEvent(string name)
        {
            StringAction a = null;

            for (int i = 0; i < events.Count; i++)
            {
                if (events[i].name == name)
                {
                    a = events[i];
                }
            }

            // Entries with a null action are skipped rather than throwing.
            if (a != null && a.action != null)
            {
                a.action.Invoke();
            }
        }

        [System.Serializable]
        public class StringAction
        {
            public string name;
            public UnityEvent action;
        }
    }
}
