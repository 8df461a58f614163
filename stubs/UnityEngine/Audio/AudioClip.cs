// Stand-in for the Unity engine (UnityEngine.AudioClip): length and format only; GetData gives a quiet sine whose loudness swells and fades.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private int m_Samples;
        [SerializeField] private int m_Channels;
        [SerializeField] private int m_Frequency;

        public int frequency => m_Frequency;
        public float length => (float)m_Samples / m_Frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }

        /// <summary>
        /// Fills data with interleaved samples from offsetSamples on, wrapping at the clip's end: a 220 Hz
        /// sine under a 0.5 Hz swell, at most 0.2 loud.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            for (int i = 0; i < data.Length; i++)
            {
                float t = (float)((offsetSamples + i / m_Channels) % m_Samples) / m_Frequency;
                float swell = 0.5f + 0.5f * (float)Math.Sin(2.0 * Math.PI * 0.5 * t);
                data[i] = 0.2f * swell * (float)Math.Sin(2.0 * Math.PI * 220.0 * t);
            }
            return true;
        }
    }
}
