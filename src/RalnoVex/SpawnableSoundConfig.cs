/*
 * Spawns pooled sounds through AssetSoundManager at this transform's position, using a configured
 * volume and settings serialized on this component. Lifecycle and pool callbacks call
 * SpawnFromConfig when their flags are set. SpawnFromConfig picks one named asset, a random asset
 * of a library, or a random name from AssetNames. Instance spawns store the result in LastSpawned,
 * optionally parent it under this transform and raise the static OnSpawnFromPrefabConfig event.
 * LastSpawned can block new spawns while its object is still active and, with Loop, the despawn of
 * that object starts the next spawn.
 */
using RalnoVex;
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections.Generic;


namespace RalnoVex
{
    public class SpawnableSoundConfig : MonoBehaviour
    {


        #region Events

        public delegate void SpawnFromPrefabConfigEvent(SpawnableSoundConfig spawnablePrefabConfig);
        public static event SpawnFromPrefabConfigEvent OnSpawnFromPrefabConfig;
        /// <summary>
        /// Raises the static event with this config after an instance spawn, and skips the call
        /// when nothing is subscribed. Because it is static, handlers hear every sound config.
        /// </summary>
        public static void SpawnFromPrefabConfig(SpawnableSoundConfig spawnablePrefabConfig)
        {
            if (OnSpawnFromPrefabConfig != null)
                OnSpawnFromPrefabConfig(spawnablePrefabConfig);
        }


        /// <summary>
        /// When set, spawned sounds are reparented under this transform and keep their world
        /// position.
        /// </summary>
        public bool Parent { get => parent; set => parent = value; }

        public bool SpawnOnEnable { get => spawnOnEnable; set => spawnOnEnable = value; }
        public bool SpawnOnStart { get => spawnOnStart; set => spawnOnStart = value; }
        public bool SpawnOnSpawned { get => spawnOnSpawned; set => spawnOnSpawned = value; }
        /// <summary>
        /// With Loop on, a despawn of LastSpawned spawns again at once when LoopDelay is 0, and
        /// otherwise after LoopDelay seconds.
        /// </summary>
        public bool Loop { get => loop; set => loop = value; }
        public float LoopDelay { get => loopDelay; set => loopDelay = value; }

        public bool SpawnOnDespawned { get => spawnOnDespawned; set => spawnOnDespawned = value; }
        /// <summary>
        /// When set, every instance spawn method returns without spawning while LastSpawned exists
        /// and its GameObject is activeSelf.
        /// </summary>
        public bool DontSpawnIfLastSpawnedEnabled { get => dontSpawnIfLastSpawnedEnabled; set => dontSpawnIfLastSpawnedEnabled = value; }

        /// <summary>
        /// Passed to AssetSoundManager.SpawnAsset on each SpawnFromConfig path. The Inspector
        /// limits it to the range 0 to 1, and it starts at 1.
        /// </summary>
        public float Volume { get => volume; set => volume = value; }        
        public SpawnType _spawnType { get => spawnType; set => spawnType = value; }
        public string LibraryName { get => libraryName; set => libraryName = value; }
        public string AssetName { get => assetName; set => assetName = value; }
        public List<string> AssetNames { get => assetNames; set => assetNames = value; }

        /// <summary>
        /// The most recent sound spawned by this component, read by the despawn handler and by the
        /// DontSpawnIfLastSpawnedEnabled gate.
        /// </summary>
        public Transform LastSpawned { get => lastSpawned; set => lastSpawned = value; }
        #endregion

        #region Spawn Properties
        [SerializeField]
        [Header("Spawn Properties")]
        private bool parent;

        [SerializeField]
        private bool spawnOnEnable;

        [SerializeField]
        private bool spawnOnStart;

        [SerializeField]
        private bool spawnOnSpawned;

        [SerializeField]
        private bool loop;

        [SerializeField]
        private float loopDelay;

        [SerializeField]
        private bool spawnOnDespawned;
        [SerializeField]
        private bool dontSpawnIfLastSpawnedEnabled;
        #endregion

        #region Asset Properties
        [SerializeField]
        [Header("Sound Properties")]
        [Range(0.0f, 1.0f)]
        private float volume = 1;


        [SerializeField]
        [Header("Asset Properties")]
        private SpawnType spawnType;

        [SerializeField]
        private string libraryName;
        [SerializeField]
        [HideInInspector]
        private int libraryNameIndex = -1;


        [SerializeField]
        private string assetName;
            
        [SerializeField]
        [HideInInspector]
        private int assetIndex = -1;


        [SerializeField]
        private List<string> assetNames;
        #endregion
        
        #region Private Variables
        private Transform lastSpawned;
        #endregion

        #region MonoBehaviours
        /// <summary>
        /// OnEnable runs on each enable, so a pooled object that is reactivated spawns again when
        /// SpawnOnEnable is set.
        /// </summary>
        private void OnEnable()
        {
            if (SpawnOnEnable)
            {
                SpawnFromConfig();
            }
        }

        public void Start()
        {
            // Subscribes to a static event that is raised for every SpawnableSound. The handler
            // filters on LastSpawned. It is removed in OnDespawned and OnDestroy, and added again
            // on each spawn of a pooled object that carries it; removing it first keeps it from
            // being added twice.
            SpawnableSound.OnDespawn -= SpawnableSound_OnDespawn;
            SpawnableSound.OnDespawn += SpawnableSound_OnDespawn;

            if (SpawnOnStart)
            {
                SpawnFromConfig();
            }
        }


        // Spawn On Spawned
        public void OnSpawned()
        {
            SpawnableSound.OnDespawn -= SpawnableSound_OnDespawn;
            SpawnableSound.OnDespawn += SpawnableSound_OnDespawn;

            if (SpawnOnSpawned)
            {
                SpawnFromConfig();
            }
        }

        // Spawn On Despawned
        public void OnDespawned()
        {
            // Detaching first means despawns of LastSpawned no longer continue a loop while this
            // pooled object sits in the pool. SpawnOnDespawned still spawns once below.
            SpawnableSound.OnDespawn -= SpawnableSound_OnDespawn;

            if (SpawnOnDespawned)
            {
                SpawnFromConfig();
            }
        }

        /// <summary>
        /// The event is static, so the handler has to be removed here or it keeps being called for
        /// this destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            SpawnableSound.OnDespawn -= SpawnableSound_OnDespawn;
        }

        // can be used to have a parent object spawn some objects with this config
        public void SimplySpawn()
        {
            SpawnFromConfig();
        }

        private void Update()
        {

        }
        #endregion

        #region Spawn Functions       
        /// <summary>
        /// Runs for each SpawnableSound despawn, but only the despawn of LastSpawned with Loop on
        /// continues the loop. Example: LoopDelay 0.5 schedules SpawnFromConfig half a second
        /// later.
        /// </summary>
        private void SpawnableSound_OnDespawn(SpawnableSound spawnablePrefab)
        {
            if (LastSpawned != null && LastSpawned == spawnablePrefab.transform && Loop)
            {
                if(LoopDelay == 0)
                {
                    SpawnFromConfig();

                    return;
                }

                // Invoke finds SpawnFromConfig by its name, so renaming that method breaks the
                // delayed respawn. The delayed call goes straight to it without checking Loop
                // again.
                Invoke("SpawnFromConfig", LoopDelay);
            }
        }

        /// <summary>
        /// Returns nothing, so callers that need the spawned object read LastSpawned. The gate here
        /// also covers the list path, because the static Spawn it calls has no gate.
        /// </summary>
        public void SpawnFromConfig()
        {
            if (DontSpawnIfLastSpawnedEnabled)
            {
                if (LastSpawned != null && LastSpawned.gameObject.activeSelf)
                {
                    return;
                }
            }

            switch (_spawnType)
            {
                case SpawnType.Asset:
                    // Spawn sets LastSpawned itself, so its return value is not needed here.
                    Spawn();
                    break;

 
                case SpawnType.RandomAssetFromLibrary:
                    // An empty or missing library yields index 0, which is then rejected with a
                    // warning.
                    AssetSoundLibrary randomLibrary = AssetSoundManager.Instance.FindLibrary(LibraryName);
                    SpawnFromLibrary(UnityEngine.Random.Range(0, randomLibrary != null ? randomLibrary.Assets.Count : 0), volume);
                    break;

                case SpawnType.RandomAssetFromList:

                    // An empty AssetNames list gives no name, which is then not found.
                    string rndAssetName = AssetNames.Count > 0 ? AssetNames[UnityEngine.Random.Range(0, AssetNames.Count)] : null;
                    // Checked here so that a miss gets a warning naming this GameObject before the
                    // static Spawn is reached.
                    AssetSoundLibrary.Asset asset = AssetSoundManager.Instance.FindAsset(LibraryName, rndAssetName);

                    if (asset != null)
                    {
                        // The static overload neither parents the object nor raises the event, so
                        // both are done just below.
                        LastSpawned = Spawn(LibraryName, asset.AssetName, this.transform.position, volume);
                        if (Parent)
                        {
                            LastSpawned.SetParent(this.transform, true);
                        }
                        SpawnFromPrefabConfig(this);

                    }
                    else
                    {
                        Debug.LogWarning(string.Format("'{0}'->Library:'{1}'->Asset:'{2}' not found!", gameObject.name, LibraryName, rndAssetName));
                    }
                    break;
            }
        }

        /// <summary>
        /// Uses this transform's pose and passes the configured Volume on explicitly.
        /// </summary>
        public Transform Spawn()
        {
            if (DontSpawnIfLastSpawnedEnabled)
            {
                if (LastSpawned != null && LastSpawned.gameObject.activeSelf)
                {
                    return null;
                }
            }

            return Spawn(this.transform.position, this.transform.rotation, Volume);
        }

        /// <summary>
        /// The volume parameter shadows the Volume field, so a caller that leaves it out gets 1,
        /// not the configured value. Example: with Volume set to 0.3 in the Inspector, Spawn(pos,
        /// rot) passes 1 to SpawnAsset. A missing library or asset logs a warning naming this
        /// GameObject.
        /// </summary>
        public Transform Spawn(Vector3 position, Quaternion rotation, float volume = 1)
        {
            if (DontSpawnIfLastSpawnedEnabled)
            {
                if (LastSpawned != null && LastSpawned.gameObject.activeSelf)
                {
                    return null;
                }
            }


            AssetSoundLibrary libary = AssetSoundManager.Instance.FindLibrary(LibraryName);

            if (libary != null)
            {
                AssetSoundLibrary.Asset asset = AssetSoundManager.Instance.FindAsset(libary, AssetName);

                if (asset != null)
                {
                    LastSpawned = AssetSoundManager.SpawnAsset(asset, position, volume);

                    if (Parent)
                    {
                        LastSpawned.SetParent(this.transform, true);
                    }

                    SpawnFromPrefabConfig(this);
                    return LastSpawned;
                }
                else
                {
                    Debug.LogWarning(string.Format("'{0}'->Library:'{1}'->Asset:'{2}' not found!", gameObject.name, libary.name, AssetName));
                }
            }
            else
            {
                Debug.LogWarning(string.Format("'{0}'->Library:'{1}' not found!", gameObject.name, LibraryName, AssetName));
            }

            return null;
        }

        /// <summary>
        /// Uses the same default: volume falls back to 1 unless passed, as SpawnFromConfig does.
        /// Only index &lt; Count is tested, so with 3 assets, index 3 logs the asset warning and
        /// returns null.
        /// </summary>
        public Transform SpawnFromLibrary(int index, float volume = 1)
        {
            if (DontSpawnIfLastSpawnedEnabled)
            {
                if (LastSpawned != null && LastSpawned.gameObject.activeSelf)
                {
                    return null;
                }
            }


            AssetSoundLibrary libary = AssetSoundManager.Instance.FindLibrary(LibraryName);

            if (libary != null)
            {
                AssetSoundLibrary.Asset asset = null;

                if (libary.Assets.Count > index)
                {
                    asset = libary.Assets[index];
                }

                if (asset != null)
                {
                    LastSpawned = AssetSoundManager.SpawnAsset(asset, this.transform.position, volume);
                    if (Parent)
                    {
                        LastSpawned.SetParent(this.transform, true);
                    }

                    SpawnFromPrefabConfig(this);
                    return LastSpawned;
                }
                else
                {
                    Debug.LogWarning(string.Format("'{0}'->Library:'{1}'->Asset:'{2}' not found!", gameObject.name, libary.name, AssetName));
                }
            }
            else
            {
                Debug.LogWarning(string.Format("'{0}'->Library:'{1}' not found!", gameObject.name, LibraryName, AssetName));
            }

            return null;
        }


        /// <summary>
        /// A missing library gets the missing asset's warning.
        /// </summary>
        public Transform SpawnFromLibrary(int index, Vector3 position, Quaternion rotation, float volume = 1)
        {
            if (DontSpawnIfLastSpawnedEnabled)
            {
                if (LastSpawned != null && LastSpawned.gameObject.activeSelf)
                {
                    return null;
                }
            }


            AssetSoundLibrary libary = AssetSoundManager.Instance.FindLibrary(LibraryName);
            AssetSoundLibrary.Asset asset = null;

            // A null library and an out-of-range index both leave asset null and lead to the same
            // warning.
            if (libary != null && libary.Assets.Count > index)
            {
                asset = libary.Assets[index];
            }

            if (asset != null)
            {
                LastSpawned = AssetSoundManager.SpawnAsset(asset, position, volume);
                if (Parent)
                {
                    LastSpawned.SetParent(this.transform, true);
                }

                SpawnFromPrefabConfig(this);
                return LastSpawned;
            }
            else
            {
                Debug.LogWarning(string.Format("'{0}'->Library:'{1}'->Asset:'{2}' not found!", gameObject.name, LibraryName, AssetName));
            }

            return null;
        }
        #endregion

        #region Static Functions
        /// <summary>
        /// Spawns by position in AssetLibrarys and then in that library's Assets, without
        /// parenting, LastSpawned or the event. Example: with 2 libraries, libraryIndex 2 fails the
        /// Count test and logs both numbers.
        /// </summary>
        public static Transform Spawn(int libraryIndex, int assetIndex, Vector3 position, Quaternion rotation, float volume = 1)
        {
            AssetSoundLibrary.Asset asset = null;

            // look up asset reference.
            if (AssetSoundManager.Instance.AssetLibrarys.Count > libraryIndex && AssetSoundManager.Instance.AssetLibrarys[libraryIndex].Assets.Count > assetIndex)
            {
                asset = AssetSoundManager.Instance.AssetLibrarys[libraryIndex].Assets[assetIndex];
            }

            if (asset != null)
            {
                return AssetSoundManager.SpawnAsset(asset, position, volume);
            }

            Debug.LogWarning(string.Format("Library:'{0}'->Asset:'{1}' not found!", libraryIndex, assetIndex));

            return null;
        }

        /// <summary>
        /// Looks up the library and then the asset by name. A missing library logs a warning, while
        /// a found library with no matching asset returns null without one.
        /// </summary>
        public static Transform Spawn(string libraryName, string assetName, Vector3 position, float volume = 1)
        {
            AssetSoundLibrary.Asset asset = null;

            // look up asset reference.
            AssetSoundLibrary library = AssetSoundManager.Instance.FindLibrary(libraryName);
            asset = AssetSoundManager.Instance.FindAsset(library, assetName);
            if (library != null)
            {
                if (asset != null)
                {
                    return AssetSoundManager.SpawnAsset(asset, position, volume);
                }
            }
            else
            {
                Debug.LogWarning(string.Format("Library:'{0}'->Asset:'{1}' not found!", libraryName, assetName));
            }

            return null;
        }
        #endregion

        #region Enums
        /// <summary>
        /// Matches the three cases of SpawnFromConfig's switch: AssetName, a random library index,
        /// or a random entry of AssetNames.
        /// </summary>
        public enum SpawnType { Asset, RandomAssetFromLibrary, RandomAssetFromList }
        #endregion


    }
}
