/*
 * Plays an AudioSource when the component is enabled or started, as the two flags choose, and
 * invokes a UnityEvent once that playback ends. PlaySound sets a private flag, Update polls the
 * source each frame until it stops, then fires the event and clears the flag, and OnDisable clears
 * the flag and stops the source.
 */
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    /// <summary>
    /// Script auxiliar que dispara um sons e eventos.
    /// </summary>
    public class AudioEventTrigger : MonoBehaviour
    {
        [SerializeField, Tooltip("Plays sound OnEnable.")]
        bool playSoundOnEnable;
        public bool PlaySoundOnEnable { get => playSoundOnEnable; set => playSoundOnEnable = value; }

        [SerializeField, Tooltip("Plays sound OnStart.")]
        bool playSoundOnStart;
        public bool PlaySoundOnStart { get => playSoundOnStart; set => playSoundOnStart = value; }

        [SerializeField, Tooltip("Invokes event when sound playing is finished.")]
        UnityEvent onFinishPlayEvent;
        public UnityEvent OnFinishPlayEvent { get => onFinishPlayEvent; set => onFinishPlayEvent = value; }

        [SerializeField, Header("Required Componetns"), Tooltip("Invokes event when sound playing is finished.")]
        AudioSource _audioSource;
        public AudioSource audioSource { get => _audioSource; set => _audioSource = value; }

        /// <summary>
        /// True from a PlaySound call until Update sees the source stop or the component is
        /// disabled. It blocks restarts, so with both flags set the Start call does nothing once
        /// OnEnable has begun playback.
        /// </summary>
        bool isPlaying;


        private void OnEnable()
        {
            if (PlaySoundOnEnable)
            {
                PlaySound();
            }
        }

        private void OnDisable()
        {
            isPlaying = false;
            _audioSource.Stop();
        }

        private void Start()
        {
            if (PlaySoundOnStart)
            {
                PlaySound();
            }
        }

        private void Update()
        {
            if (isPlaying && !_audioSource.isPlaying)
            {
                OnFinishPlayEvent.Invoke();
                isPlaying = false;
            }
        }

        public void PlaySound()
        {
            if (!isPlaying)
            {
                _audioSource.Play();
                isPlaying = true;
            }
        }
    }
}
