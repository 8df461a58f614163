/*
 * Plays one pooled sound. PlaySound sets the clip, the volume and the 2D or 3D routing on the
 * attached AudioSource. Update despawns the object once playback stops, by telling
 * AssetSoundManager and then raising the static OnDespawn event. OnSpawned records the parent, so
 * re-enabling the object under another parent despawns it.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace RalnoVex {
    public class SpawnableSound : MonoBehaviour {
        public AudioMixerGroup audioMixerGroup2D;
        public AudioMixerGroup audioMixerGroup3D;
        Transform spawnParent;
        AudioSource audioSource;

        public static event DespawnEvent OnDespawn;
        public delegate void DespawnEvent (SpawnableSound spawnablePrefab);

        public static void Despawn (SpawnableSound spawnablePrefab) {
            if (OnDespawn != null) {
                OnDespawn (spawnablePrefab);
            }
        }

        void Awake () {
            audioSource = GetComponent<AudioSource> ();
        }

        void Start () {

        }

        /// <summary>
        /// This check runs every frame, so a source that has stopped, or was never played, despawns
        /// on its next Update.
        /// </summary>
        void Update () {
            if (!audioSource.isPlaying) {
                AssetSoundManager.DespawnedAsset (transform);
                Despawn (this);
            }
        }

        public virtual void OnSpawned () {
            spawnParent = transform.parent;
        }

        /// <summary>
        /// Before OnSpawned runs, spawnParent is null, so enabling the object under any parent
        /// despawns it.
        /// </summary>
        public virtual void OnEnable () {
            if (spawnParent != transform.parent) {
                DespawnThis ();
            }
        }

        #region AssetSound_Methods

        public void PlaySound (AssetSoundLibrary.Asset asset, float volume) {
            audioSource.clip = asset.Sound;
            audioSource.volume = volume;
            switch (asset._soundType) {
                case AssetSoundLibrary.Asset.SoundType._2D:
                    audioSource.outputAudioMixerGroup = audioMixerGroup2D;
                    audioSource.spatialBlend = 0f;
                    break;
                case AssetSoundLibrary.Asset.SoundType._3D:
                    audioSource.outputAudioMixerGroup = audioMixerGroup3D;
                    audioSource.spatialBlend = 1f;
                    break;
            }
            // Stopping first makes a reused, still-playing source restart the new clip from its
            // beginning.
            audioSource.Stop ();
            audioSource.Play ();
        }

        public bool isPlaying () {
            return audioSource.isPlaying;
        }

        public void DespawnThis () {
            AssetSoundManager.DespawnedAsset (transform);
            Despawn (this);
        }

        #endregion
    }
}
