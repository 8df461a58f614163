/*
 * Editor-created asset holding a list of named prefab entries; AssetPrefabManager pools each
 * entry's prefab with Count as both preload and cap, and writes LifeTime onto the prefab's
 * SpawnablePrefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalnoVex
{
    [CreateAssetMenu(menuName = "ScriptableObject/AssetPrefabLibrary", order = 999)]
    public class AssetPrefabLibrary : ScriptableObject
    {
        [Serializable]
        public class Asset
        {
            [SerializeField, Tooltip("AssetName")]
            private string assetName;
            public string AssetName { get { return assetName; } set { assetName = value; } }
            [SerializeField, Tooltip("Prefab")]
            private GameObject prefab;
            public GameObject Prefab { get { return prefab; } set { prefab = value; } }
            [SerializeField, Tooltip("LifeTime")]
            private float lifeTime;
            public float LifeTime { get { return lifeTime; } set { lifeTime = value; } }
            [SerializeField, Tooltip("Count")]
            private int count;
            public int Count { get { return count; } set { count = value; } }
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
