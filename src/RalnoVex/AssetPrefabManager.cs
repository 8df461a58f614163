/*
 * Builds one PoolManager pool named "Assets Prefab Library" in Awake from the prefab entries of
 * the listed libraries, and serves spawn and despawn requests that arrive through static events,
 * so callers need no reference to the manager. Awake sets the static Instance and subscribes the
 * private handlers, and OnDestroy removes them. The Find methods resolve libraries and entries by
 * name or list position. The static IsValidate helpers report whether a library, a name or a
 * prefab occurs more than once across the libraries.
 */
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalnoVex
{
    public class AssetPrefabManager : MonoBehaviour
    {
        protected static AssetPrefabManager instance;
        public delegate Transform SpawnAssetEvent(AssetPrefabLibrary.Asset asset, Vector3 position, Quaternion quaternion);
        public static event SpawnAssetEvent OnSpawnAsset;
        /// <summary>
        /// Raises OnSpawnAsset and returns its transform, or null when nothing has subscribed; with
        /// several subscribers the delegate call returns the last one's result.
        /// </summary>
        public static Transform SpawnAsset(AssetPrefabLibrary.Asset asset, Vector3 position, Quaternion quaternion)
        {
            if (OnSpawnAsset != null)
                return OnSpawnAsset(asset, position, quaternion);
            return null;
        }
        public static event Action<Transform> OnDespawnedAsset;
        /// <summary>
        /// Forwards to OnDespawnedAsset and does nothing when nothing has subscribed.
        /// </summary>
        public static void DespawnedAsset(Transform prefabTransform)
        {
            if (OnDespawnedAsset != null)
                OnDespawnedAsset(prefabTransform);
        }
        public static AssetPrefabManager Instance { get { return instance; } }
        [SerializeField]
        private List<AssetPrefabLibrary> assetLibrarys;
        public List<AssetPrefabLibrary> AssetLibrarys { get { return assetLibrarys; } set { assetLibrarys = value; } }
        /// <summary>
        /// Created in CreateAssets; the pool lives on this object, and despawned instances are
        /// parented back under it.
        /// </summary>
        private Transform assetsHolder;
        public Transform AssetsHolder { get { return assetsHolder; } set { assetsHolder = value; } }
        private void Awake()
        {
            // A plain assignment, so each manager that wakes replaces the previous Instance.
            instance = this;
            OnSpawnAsset += OnSpawnAssetEvent;
            OnDespawnedAsset += OnDespawnedAssetEvent;
            CreateAssets();
        }
        private void OnDestroy()
        {
            OnSpawnAsset -= OnSpawnAssetEvent;
            OnDespawnedAsset -= OnDespawnedAssetEvent;
        }
        private void CreateAssets()
        {
            AssetsHolder = new GameObject("Assets Prefab Library").transform;
            // With worldPositionStays false the new holder keeps its zero local position and so
            // sits at the manager's position.
            AssetsHolder.SetParent(transform, false);
            // The spawn and despawn handlers look this pool up by the same literal name, so the
            // three strings must stay equal.
            SpawnPool assetSpawnPool = PoolManager.Pools.Create("Assets Prefab Library", AssetsHolder.gameObject);
            RegisterAssets(assetSpawnPool);
        }
        /// <summary>
        /// Returns null, so CreateAsset registers nothing for the entry, when it has no prefab or
        /// the prefab's root object has no SpawnablePrefab component.
        /// </summary>
        private PrefabPool CreateAssetPool(AssetPrefabLibrary.Asset asset)
        {
            if (asset.Prefab != null)
            {
                SpawnablePrefab prefab = asset.Prefab.GetComponent<SpawnablePrefab>();
                if (prefab != null)
                {
                    PrefabPool assetPrefabPool = new PrefabPool(asset.Prefab.transform);
                    // Count is both the preload and the cap; with limitFIFO set, once Count
                    // instances are out, a further spawn reuses the oldest one, so Count 3 and a
                    // fourth spawn recycles the first.
                    assetPrefabPool.preloadAmount = asset.Count;
                    assetPrefabPool.limitInstances = true;
                    assetPrefabPool.limitAmount = asset.Count;
                    assetPrefabPool.limitFIFO = true;

                    // Written onto the prefab's own SpawnablePrefab component, not onto a spawned
                    // instance.
                    prefab.LifeTime = asset.LifeTime;
                    return assetPrefabPool;
                }
            }
            return null;
        }
        private void RegisterAssets(SpawnPool spawnPool)
        {
            // Null library slots are skipped, and each entry of the others is offered to the pool
            // in list order.
            foreach (AssetPrefabLibrary library in AssetLibrarys)
            {
                if (library != null)
                {
                    foreach (AssetPrefabLibrary.Asset asset in library.Assets)
                    {
                        CreateAsset(spawnPool, asset);
                    }
                }
            }
        }
        private void CreateAsset(SpawnPool spawnPool, AssetPrefabLibrary.Asset asset)
        {
            PrefabPool assetPrefabPool = null;
            assetPrefabPool = CreateAssetPool(asset);
            if (assetPrefabPool != null)
                spawnPool.CreatePrefabPool(assetPrefabPool);
        }
        public AssetPrefabLibrary FindLibrary(string libraryName)
        {
            // Empty slots are passed over, so libraries listed after one are still found by name.
            foreach (AssetPrefabLibrary library in AssetLibrarys)
            {
                if (library != null)
                {
                    if (libraryName == library.name)
                    {
                        return library;
                    }
                }
                else
                    continue;
            }
            return null;
        }
        /// <summary>
        /// Returns null for a negative or out-of-range index; a null slot inside the range also
        /// yields null.
        /// </summary>
        public AssetPrefabLibrary FindLibrary(int libraryIndex)
        {
            if (libraryIndex < 0)
                return null;

            if (AssetLibrarys.Count > libraryIndex)
            {
                return AssetLibrarys[libraryIndex];
            }
            return null;

        }
        /// <summary>
        /// The index is the library's place in the list, empty slots included, as FindLibrary(int)
        /// reads it; 0 is also returned when the name is missing, so a result of 0 is ambiguous.
        /// </summary>
        public int FindLibraryIndex(string libraryName)
        {
            int libraryIndex = 0;
            foreach (AssetPrefabLibrary library in AssetLibrarys)
            {
                if (library != null)
                {
                    if (libraryName == library.name)
                    {
                        return libraryIndex;
                    }
                    libraryIndex++;
                }
                else
                    libraryIndex++;
            }
            return 0;
        }
        /// <summary>
        /// The first entry whose name equals assetName wins; a null library gives null, and a null
        /// assetName gives null as soon as the library has any entry.
        /// </summary>
        public AssetPrefabLibrary.Asset FindAsset(AssetPrefabLibrary assetLibrary, string assetName)
        {
            if (assetLibrary != null)
            {
                foreach (AssetPrefabLibrary.Asset asset in assetLibrary.Assets)
                {
                    if (assetName != null)
                    {
                        if (assetName == asset.AssetName)
                        {
                            return asset;
                        }
                    }
                    else
                        return null;
                }
            }
            return null;
        }
        /// <summary>
        /// Both indexes are checked against the library list and the chosen library's entries;
        /// negative or too-large values give null.
        /// </summary>
        public AssetPrefabLibrary.Asset FindAsset(int libraryIndex, int assetIndex)
        {
            if (libraryIndex < 0)
                return null;
            if (assetIndex < 0)
                return null;

            if (AssetLibrarys.Count > libraryIndex)
                if (AssetLibrarys[libraryIndex].Assets.Count > assetIndex)
                {
                    return AssetLibrarys[libraryIndex].Assets[assetIndex];
                }
            return null;
        }
        /// <summary>
        /// Both lookups go through the static Instance rather than the object this is called on; a
        /// missing library or name yields null.
        /// </summary>
        public AssetPrefabLibrary.Asset FindAsset(string libraryName, string assetName)
        {
            AssetPrefabLibrary library = Instance.FindLibrary(libraryName);
            AssetPrefabLibrary.Asset asset = Instance.FindAsset(library, assetName);
            if (library != null && asset != null)
                return asset;
            else
                return null;
        }
        /// <summary>
        /// Counts how often assetLibrary appears in the manager's list and fails only at two or
        /// more; for example [A, B, A] checked with A counts 2 and returns false, and a null
        /// library always passes.
        /// </summary>
        public static bool IsValidateLibrary(AssetPrefabManager assetManager, AssetPrefabLibrary assetLibrary)
        {
            int libraryCount = 0;
            foreach (AssetPrefabLibrary lib in assetManager.AssetLibrarys)
            {
                if (assetLibrary != null)
                    if (assetLibrary == lib)
                        libraryCount++;
            }

            if (libraryCount > 1)
                return false;

            return true;
        }
        /// <summary>
        /// Counts entries named id across all non-null libraries, repeats inside one library
        /// included, and fails only above one match.
        /// </summary>
        public static bool IsValidatePrefabId(AssetPrefabManager assetManager, string id)
        {
            int idCount = 0;
            foreach (AssetPrefabLibrary lib in assetManager.AssetLibrarys)
            {
                if (lib != null)
                    foreach (AssetPrefabLibrary.Asset asset in lib.Assets)
                    {
                        if (asset.AssetName == id)
                            idCount++;
                    }
            }

            if (idCount > 1)
                return false;

            return true;
        }
        /// <summary>
        /// Same duplicate count as IsValidatePrefabId, but by prefab reference; a null prefab
        /// always passes.
        /// </summary>
        public static bool IsValidatePrefab(AssetPrefabManager assetManager, GameObject prefab)
        {
            if (prefab == null)
                return true;
            int valid = 0;
            foreach (AssetPrefabLibrary lib in assetManager.AssetLibrarys)
            {
                if (lib != null)
                    foreach (AssetPrefabLibrary.Asset characterprefab in lib.Assets)
                    {
                        if (characterprefab.Prefab == prefab)
                            valid++;
                    }
            }

            if (valid > 1)
                return false;

            return true;
        }
        /// <summary>
        /// Serializable reference to an entry by library name and entry name, stored in assets such
        /// as PhyMatInteractLibrary and resolved by name when spawning.
        /// </summary>
        [Serializable]
        public class Asset
        {
            [SerializeField]
            private string libName = string.Empty;
            public string LibName { get { return libName; } set { libName = value; } }
            [SerializeField]
            private string name = string.Empty;
            public string Name { get { return name; } set { name = value; } }
        }
        /// <summary>
        /// GetComponent reads the component on the prefab's root, so prefab.transform is the same
        /// transform the PrefabPool was built from; a missing prefab or component logs a warning
        /// and returns null.
        /// </summary>
        private Transform OnSpawnAssetEvent(AssetPrefabLibrary.Asset asset, Vector3 position, Quaternion quaternion)
        {
            if (asset.Prefab != null)
            {
                SpawnablePrefab prefab = asset.Prefab.GetComponent<SpawnablePrefab>();
                if (prefab != null)
                {
                    return PoolManager.Pools["Assets Prefab Library"].Spawn(prefab.transform, position, quaternion);
                }

                Debug.LogWarning(string.Format("'{0}' doesnt have a Spawnable component!", asset.Prefab.name));
                return null;
            }
            Debug.LogWarning(string.Format("'{0}' doesnt have a Prefab!", asset.AssetName));
            return null;
        }
        private void OnDespawnedAssetEvent(Transform prefabTransform)
        {
            // Transforms this pool did not spawn are ignored; the others are despawned and
            // parented under AssetsHolder.
            if (PoolManager.Pools["Assets Prefab Library"].IsSpawned(prefabTransform))
            {
                PoolManager.Pools["Assets Prefab Library"].Despawn(prefabTransform, Instance.AssetsHolder);
            }
        }

    }

}
