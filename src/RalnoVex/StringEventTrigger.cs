/*
 * Invokes a UnityEvent from an inspector-edited list, chosen by the name passed to TriggerEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    public class StringEventTrigger : MonoBehaviour
    {
        public List<StringAction> events = new List<StringAction>();

        public void TriggerEvent(string name)
        {
            StringAction match = null;

            // The loop runs to the end, so with duplicate names the last entry wins; an unknown
            // name or an entry with no action does nothing.
            for (int i = 0; i < events.Count; i++)
            {
                if (events[i].name == name)
                {
                    match = events[i];
                }
            }

            if (match != null && match.action != null)
            {
                match.action.Invoke();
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
