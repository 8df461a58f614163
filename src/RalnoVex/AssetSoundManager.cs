/*
 * Keeps one PoolManager pool named "Assets Sound Library" of copies of a single SoundPrefab,
 * capped at MaxSounds, and plays library sound entries through those pooled objects. Callers use
 * the static SpawnAsset and DespawnedAsset, which fire static events handled by the manager that
 * subscribed in Awake; OnDestroy removes those handlers. The libraries only supply AudioClip
 * entries found by name or index, and nothing is pooled per entry.
 */
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalnoVex
{
    public class AssetSoundManager : MonoBehaviour
    {
        protected static AssetSoundManager instance;
        [SerializeField]
        private GameObject soundPrefab;
        public GameObject SoundPrefab { get { return soundPrefab; } set { soundPrefab = value; } }
        /// <summary>
        /// Both the preload count and the cap of the pool; with the default 100 and limitFIFO, a
        /// 101st concurrent sound reuses the oldest object.
        /// </summary>
        [SerializeField]
        private int maxSounds = 100;
        public int MaxSounds { get { return maxSounds; } set { maxSounds = value; } }
        [SerializeField]
        private List<AssetSoundLibrary> assetLibrarys;
        public List<AssetSoundLibrary> AssetLibrarys { get { return assetLibrarys; } set { assetLibrarys = value; } }
        private Transform assetsHolder;
        public Transform AssetsHolder { get { return assetsHolder; } set { assetsHolder = value; } }
        public delegate Transform SpawnAssetEvent(AssetSoundLibrary.Asset asset, Vector3 position);
        public static event SpawnAssetEvent OnSpawnAsset;
        /// <summary>
        /// The handler only places a pooled object; the clip and volume are then applied by its
        /// SpawnableSound component, which SoundPrefab is expected to carry. Returns null when
        /// nothing has subscribed or the entry has no clip.
        /// </summary>
        public static Transform SpawnAsset(AssetSoundLibrary.Asset asset, Vector3 position, float volume)
        {
            if (OnSpawnAsset != null)
            {
                Transform sound = OnSpawnAsset(asset, position);
                if (sound != null)
                    sound.GetComponent<SpawnableSound>().PlaySound(asset, volume);

                return sound;
            }
            return null;
        }
        public static event Action<Transform> OnDespawnedAsset;
        public static void DespawnedAsset(Transform prefabTransform)
        {
            if (OnDespawnedAsset != null)
                OnDespawnedAsset(prefabTransform);
        }
        public static AssetSoundManager Instance { get { return instance; } }
        private void Awake()
        {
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
            AssetsHolder = new GameObject("Assets Sound Library").transform;
            AssetsHolder.SetParent(transform, false);
            // The spawn and despawn handlers look this pool up by the same literal name, so the
            // strings must stay equal.
            SpawnPool assetSpawnPool = PoolManager.Pools.Create("Assets Sound Library", AssetsHolder.gameObject);
            RegisterAssets(assetSpawnPool);
        }
        /// <summary>
        /// Returns null when no SoundPrefab is assigned, and then no pool entry is registered.
        /// </summary>
        private PrefabPool CreateAssetPool()
        {
            if (SoundPrefab != null)
            {
                PrefabPool assetPrefabPool = new PrefabPool(SoundPrefab.transform);
                assetPrefabPool.preloadAmount = MaxSounds;
                assetPrefabPool.limitInstances = true;
                assetPrefabPool.limitAmount = MaxSounds;
                assetPrefabPool.limitFIFO = true;
                return assetPrefabPool;
            }
            return null;
        }
        /// <summary>
        /// Library entries are not walked here; the one SoundPrefab pool serves every clip.
        /// </summary>
        private void RegisterAssets(SpawnPool spawnPool)
        {
            CreateAsset(spawnPool);
        }
        private void CreateAsset(SpawnPool spawnPool)
        {
            PrefabPool assetPrefabPool = null;
            assetPrefabPool = CreateAssetPool();
            if (assetPrefabPool != null)
                spawnPool.CreatePrefabPool(assetPrefabPool);
        }
        /// <summary>
        /// Tolerates a null list and null slots; the first library whose object name equals
        /// libraryName wins, otherwise null.
        /// </summary>
        public AssetSoundLibrary FindLibrary(string libraryName)
        {
            if (AssetLibrarys != null)
                foreach (AssetSoundLibrary library in AssetLibrarys)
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
        public AssetSoundLibrary FindLibrary(int libraryIndex)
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
            foreach (AssetSoundLibrary library in AssetLibrarys)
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
        public AssetSoundLibrary.Asset FindAsset(AssetSoundLibrary assetLibrary, string assetName)
        {
            if (assetLibrary != null)
            {
                foreach (AssetSoundLibrary.Asset asset in assetLibrary.Assets)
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
        public AssetSoundLibrary.Asset FindAsset(int libraryIndex, int assetIndex)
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
        public AssetSoundLibrary.Asset FindAsset(string libraryName, string assetName)
        {
            AssetSoundLibrary library = Instance.FindLibrary(libraryName);
            AssetSoundLibrary.Asset asset = Instance.FindAsset(library, assetName);
            if (library != null && asset != null)
                return asset;
            else
                return null;
        }
        /// <summary>
        /// Counts how often assetLibrary appears in the list and fails only at two or more; a null
        /// library always passes.
        /// </summary>
        public static bool IsValidateLibrary(AssetSoundManager assetManager, AssetSoundLibrary assetLibrary)
        {
            int libraryCount = 0;
            foreach (AssetSoundLibrary lib in assetManager.AssetLibrarys)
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
        public static bool IsValidatePrefabId(AssetSoundManager assetManager, string id)
        {
            int idCount = 0;
            foreach (AssetSoundLibrary lib in assetManager.AssetLibrarys)
            {
                if (lib != null)
                    foreach (AssetSoundLibrary.Asset asset in lib.Assets)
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
        /// Duplicate count by AudioClip reference; a null clip always passes.
        /// </summary>
        public static bool IsValidatePrefab(AssetSoundManager assetManager, AudioClip sound)
        {
            if (sound == null)
                return true;
            int valid = 0;
            foreach (AssetSoundLibrary lib in assetManager.AssetLibrarys)
            {
                if (lib != null)
                    foreach (AssetSoundLibrary.Asset characterprefab in lib.Assets)
                    {
                        if (characterprefab.Sound == sound)
                            valid++;
                    }
            }

            if (valid > 1)
                return false;

            return true;
        }
        /// <summary>
        /// Only the clip's presence is checked; every entry spawns the same SoundPrefab at identity
        /// rotation.
        /// </summary>
        private Transform OnSpawnAssetEvent(AssetSoundLibrary.Asset asset, Vector3 position)
        {
            if (asset.Sound != null)
            {
                return PoolManager.Pools["Assets Sound Library"].Spawn(SoundPrefab.transform, position, Quaternion.identity);
            }
            Debug.LogWarning(string.Format("'{0}' doesnt have a Prefab!", asset.AssetName));
            return null;
        }
        private void OnDespawnedAssetEvent(Transform prefabTransform)
        {
            // Transforms this pool did not spawn are ignored; the others are despawned and
            // parented under AssetsHolder.
            if (PoolManager.Pools["Assets Sound Library"].IsSpawned(prefabTransform))
            {
                PoolManager.Pools["Assets Sound Library"].Despawn(prefabTransform, Instance.AssetsHolder);
            }
        }
    }

}
