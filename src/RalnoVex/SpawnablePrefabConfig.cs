/*
 * Spawns pooled prefabs through AssetPrefabManager using settings serialized on this component. It
 * can spawn one named asset, a random asset from a named library, or a random name picked from a
 * list. Unity lifecycle calls (OnEnable, Start) and pool callbacks (OnSpawned, OnDespawned)
 * trigger SpawnFromConfig when their flags are set, and SpawnFromConfig chooses a path by spawn
 * type. Each of its paths applies the rotation settings to this object's own transform, spawns at
 * this transform's pose, optionally parents the result, stores it in LastSpawned and raises the
 * static OnSpawnFromPrefabConfig event. LastSpawned is the shared state: it can block new spawns
 * while its object is still active and, with Loop, the despawn of that exact object starts the
 * next spawn.
 */
using RalnoVex;
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections.Generic;


namespace RalnoVex
{
    public class SpawnablePrefabConfig : MonoBehaviour
    {


        #region Events

        public delegate void SpawnFromPrefabConfigEvent(SpawnablePrefabConfig spawnablePrefabConfig);
        /// <summary>
        /// The event is static, so a handler hears spawns from every config in the scene, not from
        /// one instance.
        /// </summary>
        public static event SpawnFromPrefabConfigEvent OnSpawnFromPrefabConfig;
        /// <summary>
        /// Raises OnSpawnFromPrefabConfig for the given config, and skips the call when no handler
        /// is subscribed. The instance spawn methods call it after storing and parenting
        /// LastSpawned, so handlers see the final object; the static Spawn overloads never call it.
        /// </summary>
        public static void SpawnFromPrefabConfig(SpawnablePrefabConfig spawnablePrefabConfig)
        {
            if (OnSpawnFromPrefabConfig != null)
                OnSpawnFromPrefabConfig(spawnablePrefabConfig);
        }


        /// <summary>
        /// When true, each spawned object is reparented under this transform with SetParent(...,
        /// true), which keeps its world position and rotation.
        /// </summary>
        public bool Parent { get => parent; set => parent = value; }

        public bool SpawnOnEnable { get => spawnOnEnable; set => spawnOnEnable = value; }
        public bool SpawnOnStart { get => spawnOnStart; set => spawnOnStart = value; }
        public bool SpawnOnSpawned { get => spawnOnSpawned; set => spawnOnSpawned = value; }
        public bool SpawnOnDespawned { get => spawnOnDespawned; set => spawnOnDespawned = value; }


        /// <summary>
        /// With Loop on, the despawn of LastSpawned starts another spawn. A LoopDelay of 0 respawns
        /// at once inside the despawn handler; any other value waits that many seconds through
        /// Invoke.
        /// </summary>
        public bool Loop { get => loop; set => loop = value; }
        public float LoopDelay { get => loopDelay; set => loopDelay = value; }                



        /// <summary>
        /// Checked at the top of every instance spawn method. While LastSpawned exists and its
        /// GameObject is activeSelf, the method returns null without spawning. A deactivated or
        /// destroyed object lets the next spawn through.
        /// </summary>
        public bool DontSpawnIfLastSpawnedEnabled { get => dontSpawnIfLastSpawnedEnabled; set => dontSpawnIfLastSpawnedEnabled = value; }


        // Asset Properties
        public VectorBool ZeroRotation { get => zeroRotation; set => zeroRotation = value; }
        public VectorBool RandomRotation { get => randomRotation; set => randomRotation = value; }
        public bool RandomFlip { get => randomFlip; set => randomFlip = value; }

        public string LibraryName { get => libraryName; set => libraryName = value; }
        public SpawnType _spawnType { get => spawnType; set => spawnType = value; }
        public string AssetName { get => assetName; set => assetName = value; }
        /// <summary>
        /// Names looked up in the library named by LibraryName, used only when the spawn type is
        /// RandomAssetFromList.
        /// </summary>
        public List<string> AssetNames { get => assetNames; set => assetNames = value; }


        public bool InheritAdvancedProperties { get => inheritAdvancedProperties; set => inheritAdvancedProperties = value; }
        public AdvancedOptions advancedOptions { get => _advancedOptions; set => _advancedOptions = value; }

        /// <summary>
        /// The most recent object spawned by this component. In the Asset and
        /// RandomAssetFromLibrary paths a failed lookup returns null and clears it; a miss in the
        /// list path leaves it as it was.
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
        private bool spawnOnDespawned;


        [SerializeField]
        private bool loop;

        [SerializeField]
        private float loopDelay;

        [SerializeField]
        private bool dontSpawnIfLastSpawnedEnabled;

        #endregion

        #region Asset Properties
        [SerializeField]
        [Header("Rotation Properties")]
        private VectorBool zeroRotation;

        [SerializeField]
        private VectorBool randomRotation;

        [SerializeField]
        private bool randomFlip;



        [SerializeField]
        private string libraryName;

        [SerializeField][HideInInspector]
        private int libraryNameIndex = -1;



        [SerializeField]
        [Header("Asset Properties")]
        private SpawnType spawnType;

        [SerializeField]
        private string assetName;

        [SerializeField][HideInInspector]
        private int assetIndex = -1;



        [SerializeField]
        private List<string> assetNames;
        #endregion

        #region Advanced Options
        [SerializeField]
        [Header("Advanced Properties")]
        private bool inheritAdvancedProperties;


        [SerializeField]
        private AdvancedOptions _advancedOptions;
        #endregion

        #region Private Variables
        private Transform lastSpawned;
        #endregion

        #region MonoBehaviours
        /// <summary>
        /// Spawns only once AssetPrefabManager.Instance exists. An enable that happens before the
        /// manager is set up skips the spawn instead of calling into a null manager.
        /// </summary>
        private void OnEnable()
        {
            if (AssetPrefabManager.Instance != null)
            {
                if (SpawnOnEnable)
                {
                    SpawnFromConfig();
                }
            }
        }

        public void Start()
        {
            // The handler is subscribed to a static event, so it hears the despawn of every
            // SpawnablePrefab. It filters on LastSpawned. It is removed in OnDespawned and
            // OnDestroy, and added again on each spawn of a pooled object that carries it; removing
            // it first keeps it from being added twice.
            SpawnablePrefab.OnDespawn -= SpawnablePrefab_OnDespawn;
            SpawnablePrefab.OnDespawn += SpawnablePrefab_OnDespawn;

            if (SpawnOnStart)
            {
                SpawnFromConfig();
            }
        }


        // Spawn On Spawned
        public void OnSpawned()
        {
            SpawnablePrefab.OnDespawn -= SpawnablePrefab_OnDespawn;
            SpawnablePrefab.OnDespawn += SpawnablePrefab_OnDespawn;

            if (SpawnOnSpawned)
            {
                SpawnFromConfig();
            }
        }

        // Spawn On Despawned
        public void OnDespawned()
        {
            // Removing the handler first means that, while this pooled object is despawned,
            // despawns of its LastSpawned no longer continue the loop. SpawnOnDespawned still
            // spawns once below.
            SpawnablePrefab.OnDespawn -= SpawnablePrefab_OnDespawn;

            if (SpawnOnDespawned)
            {
                SpawnFromConfig();
            }
        }

        /// <summary>
        /// The event is static and holds a reference to this handler. It has to be removed here, or
        /// it would keep being called for a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            SpawnablePrefab.OnDespawn -= SpawnablePrefab_OnDespawn;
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
        /// Runs for every SpawnablePrefab despawn in the scene. Only the despawn of the exact
        /// transform in LastSpawned, with Loop on, continues the loop. Example: LoopDelay 0 spawns
        /// the next object synchronously inside this callback; LoopDelay 2 schedules
        /// LoopSpawnFromConfig two seconds later.
        /// </summary>
        private void SpawnablePrefab_OnDespawn(SpawnablePrefab spawnablePrefab)
        {
            if (LastSpawned != null && LastSpawned == spawnablePrefab.transform && Loop)
            {
                if (LoopDelay == 0)
                {
                    SpawnFromConfig();

                    return;
                }

                // Invoke finds the method by its string name on this MonoBehaviour, so renaming
                // LoopSpawnFromConfig breaks the delayed respawn.
                Invoke("LoopSpawnFromConfig", LoopDelay);
            }
        }

        /// <summary>
        /// Checks Loop again when the delayed call arrives, so clearing Loop during LoopDelay
        /// cancels the pending spawn.
        /// </summary>
        public void LoopSpawnFromConfig()
        {
            if (Loop)
            {
                SpawnFromConfig();
            }
        }


        /// <summary>
        /// The entry point for every trigger. Its gate repeats the one in the spawn methods so that
        /// the list path is held back as well, because the static Spawn it calls has no gate. It
        /// returns LastSpawned after the chosen path has run.
        /// </summary>
        public Transform SpawnFromConfig()
        {

            if (DontSpawnIfLastSpawnedEnabled)
            {
                if (LastSpawned != null && LastSpawned.gameObject.activeSelf)
                {
                    return null;
                }
            }

            switch (_spawnType)
            {
                case SpawnType.Asset:
                    // Spawn applies the rotation settings itself before spawning at this
                    // transform's pose.
                    LastSpawned = Spawn();


                    break;


                case SpawnType.RandomAssetFromLibrary:
                    // Random.Range with int bounds excludes the maximum. A library of 4 assets
                    // gives an index from 0 to 3. An empty or missing library gives 0, which
                    // SpawnFromLibrary rejects with a warning.
                    AssetPrefabLibrary randomLibrary = AssetPrefabManager.Instance.FindLibrary(LibraryName);
                    LastSpawned = SpawnFromLibrary(UnityEngine.Random.Range(0, randomLibrary != null ? randomLibrary.Assets.Count : 0));
                    break;

                case SpawnType.RandomAssetFromList:

                    // The rotation is applied here because the static Spawn overload used below
                    // does not call SetupRandomRotation.
                    SetupRandomRotation();

                    // An empty AssetNames list gives no name, which is then not found.
                    string rndAssetName = AssetNames.Count > 0 ? AssetNames[UnityEngine.Random.Range(0, AssetNames.Count)] : null;
                    // Looks up by library name and asset name. The found asset's name is then
                    // passed to the static Spawn, which looks it up again.
                    AssetPrefabLibrary.Asset asset = AssetPrefabManager.Instance.FindAsset(LibraryName, rndAssetName);

                    if (asset != null)
                    {
                        // Uses the static overload, which neither parents the object nor raises
                        // the event, so both are done here.
                        LastSpawned = Spawn(LibraryName, asset.AssetName, this.transform.position, this.transform.rotation);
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

            return LastSpawned;
        }

        /// <summary>
        /// Applies the rotation settings to this transform first, so the pose passed on below
        /// already carries them.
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

            SetupRandomRotation();

            return Spawn(this.transform.position, this.transform.rotation);
        }

        /// <summary>
        /// Spawns the asset named AssetName from LibraryName at the given pose. It does not call
        /// SetupRandomRotation, so a caller passing its own pose skips the rotation settings. When
        /// the library or asset is not found, it logs a warning naming this GameObject and returns
        /// null without touching LastSpawned.
        /// </summary>
        public Transform Spawn(Vector3 position, Quaternion rotation)
        {

            if (DontSpawnIfLastSpawnedEnabled)
            {
                if (LastSpawned != null && LastSpawned.gameObject.activeSelf)
                {
                    return null;
                }
            }


            AssetPrefabLibrary libary = AssetPrefabManager.Instance.FindLibrary(LibraryName);
            if (libary != null)
            {
                AssetPrefabLibrary.Asset asset = AssetPrefabManager.Instance.FindAsset(libary, AssetName);

                if (asset != null)
                {
                    LastSpawned = AssetPrefabManager.SpawnAsset(asset, position, rotation);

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
        /// Picks the asset at the given index in the library's Assets list and spawns it at this
        /// transform's pose after applying the rotation settings.
        /// </summary>
        public Transform SpawnFromLibrary(int index)
        {
            if (DontSpawnIfLastSpawnedEnabled)
            {
                if (LastSpawned != null && LastSpawned.gameObject.activeSelf)
                {
                    return null;
                }
            }

            SetupRandomRotation();


            AssetPrefabLibrary libary = AssetPrefabManager.Instance.FindLibrary(LibraryName);
            if (libary != null)
            {
                AssetPrefabLibrary.Asset asset = null;

                // Only the upper bound is tested. With 4 assets, index 4 leaves asset null, so the
                // method logs the asset warning and returns null.
                if (libary.Assets.Count > index)
                {
                    asset = libary.Assets[index];
                }

                if (asset != null)
                {
                    LastSpawned = AssetPrefabManager.SpawnAsset(asset, this.transform.position, this.transform.rotation);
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
        /// Same as the overload above, but at the given pose; a missing library gets the missing
        /// asset's warning.
        /// </summary>
        public Transform SpawnFromLibrary(int index, Vector3 position, Quaternion rotation)
        {
            if (DontSpawnIfLastSpawnedEnabled)
            {
                if (LastSpawned != null && LastSpawned.gameObject.activeSelf)
                {
                    return null;
                }
            }

            SetupRandomRotation();

            AssetPrefabLibrary libary = AssetPrefabManager.Instance.FindLibrary(LibraryName);
            AssetPrefabLibrary.Asset asset = null;

            if (libary != null && libary.Assets.Count > index)
            {
                asset = libary.Assets[index];
            }


            if (asset != null)
            {
                LastSpawned = AssetPrefabManager.SpawnAsset(asset, position, rotation);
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

        /// <summary>
        /// Expects the spawned object to carry a SpawnablePrefab component and asks that component
        /// to despawn itself. LastSpawned keeps its reference afterwards.
        /// </summary>
        public void DespawnLastSpawned()
        {
            if (lastSpawned != null)
            {
                lastSpawned.GetComponent<SpawnablePrefab>().DespawnThis();
            }
        }

        #endregion

        #region Static Functions
        /// <summary>
        /// Looks up by position in AssetPrefabManager.Instance.AssetLibrarys and then in that
        /// library's Assets. It spawns without rotation settings, parenting, LastSpawned or the
        /// event. Example: with 2 libraries, libraryIndex 2 fails the Count test, logs the warning
        /// with both numbers and returns null.
        /// </summary>
        public static Transform Spawn(int libraryIndex, int assetIndex, Vector3 position, Quaternion rotation)
        {
            AssetPrefabLibrary.Asset asset = null;

            // look up asset reference.
            if (AssetPrefabManager.Instance.AssetLibrarys.Count > libraryIndex && AssetPrefabManager.Instance.AssetLibrarys[libraryIndex].Assets.Count > assetIndex)
            {
                asset = AssetPrefabManager.Instance.AssetLibrarys[libraryIndex].Assets[assetIndex];
            }

            if (asset != null)
            {
                return AssetPrefabManager.SpawnAsset(asset, position, rotation);
            }

            Debug.LogWarning(string.Format("Library:'{0}'->Asset:'{1}' not found!", libraryIndex, assetIndex));

            return null;
        }

        /// <summary>
        /// Resolves the library by name, then the asset inside it. A missing library logs a
        /// warning. When the library is found but the asset is not, the method returns null without
        /// a warning.
        /// </summary>
        public static Transform Spawn(string libraryName, string assetName, Vector3 position, Quaternion rotation)
        {
            AssetPrefabLibrary.Asset asset = null;

            // look up asset reference.
            AssetPrefabLibrary library = AssetPrefabManager.Instance.FindLibrary(libraryName);
            asset = AssetPrefabManager.Instance.FindAsset(library, assetName);
            if (library != null)
            {
                if (asset != null)
                {
                    return AssetPrefabManager.SpawnAsset(asset, position, rotation);
                }
            }
            else
            {
                Debug.LogWarning(string.Format("Library:'{0}'->Asset:'{1}' not found!", libraryName, assetName));
            }

            return null;
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// Rewrites this object's own rotation, which later spawns read as their pose, so the
        /// change persists between spawns. The steps run in order and later ones win: the flip sets
        /// Y to 0 or 180 at roughly even odds, ZeroRotation zeroes the chosen axes, and
        /// RandomRotation sets each chosen axis to a value from 0 to 360. Example: with RandomFlip
        /// and ZeroRotation.Y both set, Y always ends at 0.
        /// </summary>
        private void SetupRandomRotation()
        {
            if (randomFlip)
            {
                if(Random.value > 0.5f)
                {
                    this.transform.rotation = Quaternion.Euler(this.transform.rotation.eulerAngles.x, 0, this.transform.rotation.eulerAngles.z);
                }
                else
                {
                    this.transform.rotation = Quaternion.Euler(this.transform.rotation.eulerAngles.x, 180, this.transform.rotation.eulerAngles.z);
                }
            }

            if (ZeroRotation.X)
                this.transform.rotation = Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, this.transform.rotation.eulerAngles.z);

            if (ZeroRotation.Y)
                this.transform.rotation = Quaternion.Euler(this.transform.rotation.eulerAngles.x, 0, this.transform.rotation.eulerAngles.z);

            if (ZeroRotation.Z)
                this.transform.rotation = Quaternion.Euler(this.transform.rotation.eulerAngles.x, this.transform.rotation.eulerAngles.y, 0);


            // With all three axes set, Random.rotation is applied first. The three per-axis steps
            // below then replace each Euler angle in turn.
            if (RandomRotation.X && RandomRotation.Y && RandomRotation.Z)
            {
                this.transform.rotation = Random.rotation;
            }

            if (RandomRotation.X)
                this.transform.rotation = Quaternion.Euler(Random.Range(0f, 360f), this.transform.rotation.eulerAngles.y, this.transform.rotation.eulerAngles.z);

            if (RandomRotation.Y)
                this.transform.rotation = Quaternion.Euler(this.transform.rotation.eulerAngles.x, Random.Range(0f, 360f), this.transform.rotation.eulerAngles.z);

            if (RandomRotation.Z)
                this.transform.rotation = Quaternion.Euler(this.transform.rotation.eulerAngles.x, this.transform.rotation.eulerAngles.y, Random.Range(0f, 360f));
        }
        #endregion

        #region Enums
        /// <summary>
        /// Chooses SpawnFromConfig's path: AssetName in LibraryName, a random index into
        /// LibraryName's assets, or a random entry of AssetNames looked up in LibraryName.
        /// </summary>
        public enum SpawnType
        {
            Asset,
            RandomAssetFromLibrary,
            RandomAssetFromList
        }
        #endregion

        #region Advanced Class

        /// <summary>
        /// A serializable group of general values shown in the Inspector under the Bools, Floats
        /// and Colors headers and exposed through advancedOptions.
        /// </summary>
        [System.Serializable]
        public class AdvancedOptions
        {
            [SerializeField]
            [Header("Bools")]
            private bool bool1;


            [SerializeField]
            [Header("Floats")]
            private float float1;
            [SerializeField]
            private float float2;


            [SerializeField]
            [Header("Colors")]
            private Color color1;


            [SerializeField]
            private Gradient gradient1;


            public bool Bool1 { get => bool1; set => bool1 = value; }

            public float Float1 { get => float1; set => float1 = value; }
            public float Float2 { get => float2; set => float2 = value; }

            public Color Color1 { get => color1; set => color1 = value; }

            public Gradient Gradient1 { get => gradient1; set => gradient1 = value; }
        }

        #endregion
    }
}
