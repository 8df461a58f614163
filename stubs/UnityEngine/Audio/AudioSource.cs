// Stand-in for the Unity engine (UnityEngine.AudioSource): plays nothing aloud; its time runs with the unscaled clock and it stops at the clip's end unless it loops.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_SpatialBlend;
        [SerializeField] private AudioMixerGroup m_OutputAudioMixerGroup;

        [NonSerialized] private bool playing;
        [NonSerialized] private float playTime;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        /// <summary>
        /// Volume is kept as given in this stub, unlike Unity, which clamps it to the range 0 to 1.
        /// </summary>
        public float volume { get => m_Volume; set => m_Volume = value; }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => m_OutputAudioMixerGroup; set => m_OutputAudioMixerGroup = value; }

        public bool isPlaying => playing;
        public float time { get => playTime; set => playTime = value; }
        /// <summary>
        /// Read-only in this stub, unlike Unity, where setting timeSamples also moves the playback
        /// position.
        /// </summary>
        public int timeSamples => m_Clip != null ? (int)(playTime * m_Clip.frequency) : 0;

        /// <summary>
        /// Starts from the current time, or over from the start when already playing. Needs a clip.
        /// </summary>
        public void Play()
        {
            if (m_Clip == null)
                return;
            if (playing)
                playTime = 0f;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            playTime = 0f;
        }

        internal override void EngineUpdate()
        {
            if (!playing || m_Clip == null)
                return;
            playTime += Time.unscaledDeltaTime;
            if (playTime >= m_Clip.length)
            {
                if (m_Loop)
                    playTime %= m_Clip.length;
                else
                    Stop();
            }
        }

        internal override void EngineEnable()
        {
            if (m_PlayOnAwake)
                Play();
        }

        internal override void EngineDisable()
        {
            Stop();
        }
    }
}
