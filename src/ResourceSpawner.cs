/*
 * Scene singleton that spawns resource items from one config and moves each new one to a random
 * spawn location. It registers the config with the camera focus manager in Start. It listens to
 * the static spawn event, acting only on spawns from its own config.
 */
using RalnoVex;
using UnityEngine;

public class ResourceSpawner : MonoBehaviour
{
    #region variables
    protected static ResourceSpawner instance;
    public SpawnablePrefabConfig spawnablePrefabConfigResource;
    public Transform[] randomSpawnLocations;
    Transform lastPlayerSpawnedResource;
    #endregion
    #region getters/setters
    public static ResourceSpawner Instance
    {
        get { return instance; }
    }
    #endregion

    #region event methods

    private void Awake()
    {
        // If several exist, the last one to run Awake becomes Instance.
        instance = this;

        SpawnablePrefabConfig.OnSpawnFromPrefabConfig += SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
    }

    private void OnDestroy()
    {
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig -= SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
    }

    private void Start()
    {
        CMFocusSpawnManager.Instance.spawnablePrefabConfigs.Add(spawnablePrefabConfigResource);
    }

    private void SpawnablePrefabConfig_OnSpawnFromPrefabConfig(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        if (spawnablePrefabConfigResource == spawnablePrefabConfig)
        {
            lastPlayerSpawnedResource = spawnablePrefabConfig.LastSpawned;
            // The int max is exclusive; an empty array throws.
            lastPlayerSpawnedResource.transform.position = randomSpawnLocations[Random.Range(0, randomSpawnLocations.Length)].position;
        }
    }
    #endregion

    #region methods
    public void SpawnResource()
    {
        // The item's position is set by the spawn event handler above, not by this call.
        spawnablePrefabConfigResource.SimplySpawn();
    }
    #endregion
}
