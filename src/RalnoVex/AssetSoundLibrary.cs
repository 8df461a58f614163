/*
 * Editor-created asset listing named AudioClip entries, each marked 2D or 3D, that
 * AssetSoundManager finds by name or index and plays through its pooled sound objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalnoVex
{
    [CreateAssetMenu(menuName = "ScriptableObject/AssetSoundLibrary", order = 999)]
    public class AssetSoundLibrary : ScriptableObject
    {
        [Serializable]
        public class Asset
        {
            public enum SoundType
            {
                _2D,
                _3D,
            }
            [SerializeField, Tooltip("AssetName")]
            private string assetName;
            public string AssetName { get { return assetName; } set { assetName = value; } }
            [SerializeField, Tooltip("Sound")]
            private AudioClip sound;
            public AudioClip Sound { get { return sound; } set { sound = value; } }
            /// <summary>
            /// New entries start as _3D until changed in the inspector.
            /// </summary>
            [SerializeField, Tooltip("Sound Type")]
            private SoundType soundType = SoundType._3D;
            public SoundType _soundType { get { return soundType; } set { soundType = value; } }
        }
        [SerializeField]
        private List<Asset> assets;
        public List<Asset> Assets { get { return assets; } set { assets = value; } }
        /// <summary>
        /// The managers' name lookups do not read this value; they match the asset's own object
        /// name instead.
        /// </summary>
        [SerializeField]
        private string library;
        public string Library { get { return library; } set { library = value; } }

    }

}
