/*
 * Reads the process command-line arguments at Start. For each configured entry, in list order, it
 * invokes actionFound if any argument equals the entry's name and actionNotFound otherwise, so
 * every entry fires exactly one of its two events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    public class CommandLineArgsTrigger : MonoBehaviour
    {
        [System.Serializable]
        public class ArgAction
        {
            public string name;
            public UnityEvent actionFound;
            public UnityEvent actionNotFound;
        }

        public List<ArgAction> argsEvents;

        private void Start()
        {
            string[] args = System.Environment.GetCommandLineArgs();
            if (args != null)
            {
                for (int k = 0; k < argsEvents.Count; k++)
                {
                    bool found = false;
                    for (int i = 0; i < args.Length; i++)
                    {
                        // Plain string equality, so matching is case-sensitive and "-x" does not
                        // match "-x=1". Repeated arguments still count as one hit.
                        if (argsEvents[k].name == args[i])
                        {
                            found = true;
                        }
                    }

                    if (found)
                    {
                        argsEvents[k].actionFound.Invoke();
                    }
                    else
                    {
                        argsEvents[k].actionNotFound.Invoke();
                    }
                }
            }
        }
    }
}
