/*
 * Spawns items drawn without repetition from a pool of assets, and runs a despawn timer while the
 * current item is not being held. ShuffleItems fills assetList with every asset of every library.
 * RandomlyPickOne takes a random entry, points the config at it, spawns it, removes it from the
 * pool, and refills the pool when it is empty. Grab and release events for the config's
 * LastSpawned toggle IsHolding, and a new spawn or a despawn of that item also clears it.
 * Subscriptions start in Start, after Awake has created assetList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalnoVex;

public class SpawnableItems : MonoBehaviour
{
    public List<AssetPrefabLibrary> assetPrefabLibraries;
    public SpawnablePrefabConfig spawnablePrefabConfig;

    [ReadOnly] public List<AssetPrefabManager.Asset> assetList;

    public Timer timer;
    public float inActiveDespawnTime = 60;

    [SerializeField][ReadOnly] private bool isHolding;
    public bool IsHolding
    {
        get
        {
            return isHolding;
        }

        set
        {
            // Both checks run on every assignment, so setting false again restarts the timer at
            // its full duration.
            isHolding = value;

            if (isHolding)
            {
                timer.StopTimer();
                timer.Reset();
            }
            
            if(!isHolding)
            {
                timer.Time = inActiveDespawnTime;
                timer.StartTimer();
            }
        }
    }

    void Awake()
    {
        assetList = new List<AssetPrefabManager.Asset>();
    }

    private void Start()
    {
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig += SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        SpawnablePrefab.OnDespawn += SpawnablePrefab_OnDespawn;
        UnitManager.OnUnitGrabHand += UnitManager_OnUnitGrabHand;
        UnitManager.OnUnitReleaseHand += UnitManager_OnUnitReleaseHand;
        ShuffleItems();
    }

    private void OnDestroy()
    {
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig -= SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        SpawnablePrefab.OnDespawn -= SpawnablePrefab_OnDespawn;
        UnitManager.OnUnitGrabHand -= UnitManager_OnUnitGrabHand;
        UnitManager.OnUnitReleaseHand -= UnitManager_OnUnitReleaseHand;
    }

    private void SpawnablePrefabConfig_OnSpawnFromPrefabConfig(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        if(spawnablePrefabConfig.LastSpawned != null)
        {
            // Reacts only when the spawned transform is this component's current item, which
            // starts the inactivity countdown.
            if (this.spawnablePrefabConfig.LastSpawned == spawnablePrefabConfig.LastSpawned)
            {
                IsHolding = false;
            }
        }
    }

    private void SpawnablePrefab_OnDespawn(SpawnablePrefab spawnablePrefab)
    {
        // Unity's object truth test is also false for destroyed objects.
        if(spawnablePrefab)
        {
            if(spawnablePrefabConfig.LastSpawned == spawnablePrefab.transform)
            {
                IsHolding = false;
            }
        }
    }

    private void UnitManager_OnUnitGrabHand(UnitPart unitPart, GameObject grab)
    {
        if (spawnablePrefabConfig != null)
        {
            if (spawnablePrefabConfig.LastSpawned == grab.transform)
            {
                IsHolding = true;
            }
        }
    }

    private void UnitManager_OnUnitReleaseHand(UnitPart unitPart, GameObject release)
    {
        if (spawnablePrefabConfig != null)
        {
            if (spawnablePrefabConfig.LastSpawned == release.transform)
            {
                IsHolding = false;
            }
        }
    }

    public void RandomlyPickOne()
    {
        // Refilling only when empty means each asset is picked once per cycle; with three assets,
        // the fourth call rebuilds the pool.
        if(assetList.Count == 0)
        {
            ShuffleItems();
        }

        // The integer overload excludes the count, so the index is always a valid entry.
        int randomPick = UnityEngine.Random.Range(0, assetList.Count);
        AssetPrefabManager.Asset pickedAsset = assetList[randomPick];

        spawnablePrefabConfig.LibraryName = pickedAsset.LibName;
        spawnablePrefabConfig.AssetName = pickedAsset.Name;
        spawnablePrefabConfig.SpawnFromConfig();

        assetList.RemoveAt(randomPick);
    }

    private void ShuffleItems()
    {
        // Rebuilt from scratch each time; an asset listed in two libraries becomes two separate
        // entries.
        assetList.Clear();

        for (int i = 0; i < assetPrefabLibraries.Count; i++)
        {
            for (int ii = 0; ii < assetPrefabLibraries[i].Assets.Count; ii++)
            {
                AssetPrefabManager.Asset asset = new AssetPrefabManager.Asset();
                asset.LibName = assetPrefabLibraries[i].Library;
                asset.Name = assetPrefabLibraries[i].Assets[ii].AssetName;

                assetList.Add(asset);
            }
        }
    }
}
