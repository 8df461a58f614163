// Stand-in for the Unity engine (UnityEngine.Audio mixers): an AudioMixer keeps the floats set on it; AudioMixerGroup is a plain holder.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
