// Stand-in for the Unity engine (UnityEngine.Animator): keeps the bool parameters it is given; plays nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bools.TryGetValue(name, out bool value);
            return value;
        }
    }
}
