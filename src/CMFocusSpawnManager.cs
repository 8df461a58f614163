/*
 * Tracks the transforms spawned from a registered set of spawn configs and keeps
 * CMGameplayManager's focus list in step with them. A spawn event from any config in
 * spawnablePrefabConfigs adds that config's LastSpawned, once, to SpawnedItems and to the focus
 * list. A unit death or a despawn removes the matching entry and its focus. Instance is assigned
 * in Awake, so components such as BalanceAIUnitSpawner, which adds its config in Start, depend on
 * this object having woken first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalnoVex;

public class CMFocusSpawnManager : MonoBehaviour
{
    protected static CMFocusSpawnManager instance;
    public static CMFocusSpawnManager Instance
    {
        get
        {
            return instance;
        }
    }

    public List<SpawnablePrefabConfig> spawnablePrefabConfigs;
    private List<Transform> spawnedItems;
    public List<Transform> SpawnedItems
    {
        get
        {
            return spawnedItems;
        }

        set
        {
            spawnedItems = value;
        }
    }

    private void Awake()
    {
        // Plain assignment: if several managers exist, the one that woke last becomes Instance.
        instance = this;
        spawnedItems = new List<Transform>();

        SpawnablePrefabConfig.OnSpawnFromPrefabConfig += SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        UnitManager.OnUnitDeath += UnitManager_OnUnitDeath;
        SpawnablePrefab.OnDespawn += SpawnablePrefab_OnDespawn;
    }

    private void OnDestroy()
    {
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig -= SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        UnitManager.OnUnitDeath -= UnitManager_OnUnitDeath;
        SpawnablePrefab.OnDespawn -= SpawnablePrefab_OnDespawn;
    }

    private void UnitManager_OnUnitDeath(UnitPart unitPart, Vector3 hitPoint, Vector3 hitNormal, float hitVelocity)
    {
        // Break after the first match; entries are unique because adding is guarded by Contains.
        for (int i = 0; i < spawnedItems.Count; i++)
        {
            if(spawnedItems[i] == unitPart.unit.transform)
            {
                CMGameplayManager.Instance.RemoveFocusTransform(unitPart.unit.transform);
                spawnedItems.RemoveAt(i);
                break;
            }
        }
    }

    private void SpawnablePrefabConfig_OnSpawnFromPrefabConfig(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        // The loop does not break, but a config listed twice still adds its spawn only once
        // because of the Contains check.
        for (int i = 0; i < spawnablePrefabConfigs.Count; i++)
        {
            if(spawnablePrefabConfigs[i] == spawnablePrefabConfig)
            {
                // Prevents a second entry and a second focus registration when the same transform
                // is announced again.
                if(!spawnedItems.Contains(spawnablePrefabConfig.LastSpawned))
                {
                    spawnedItems.Add(spawnablePrefabConfig.LastSpawned);

                    Unit unit = spawnablePrefabConfig.LastSpawned.GetComponent<Unit>();
                    if (unit != null)
                    {
                        CMGameplayManager.Instance.AddFocusTransform(unit.transform);
                    }
                    else
                    {
                        CMGameplayManager.Instance.AddFocusTransform(spawnablePrefabConfig.LastSpawned);
                    }
                }
            }
        }
    }

    private void SpawnablePrefab_OnDespawn(SpawnablePrefab spawnablePrefab)
    {
        // Despawns of transforms that are not tracked are ignored.
        for (int i = 0; i < spawnedItems.Count; i++)
        {
            if(spawnedItems[i] == spawnablePrefab.transform)
            {
                Unit unit = spawnablePrefab.transform.GetComponent<Unit>();
                if (unit != null)
                {
                    CMGameplayManager.Instance.RemoveFocusTransform(unit.transform);
                }
                else
                {
                    CMGameplayManager.Instance.RemoveFocusTransform(spawnablePrefab.transform);
                }

                spawnedItems.RemoveAt(i);
                break;
            }
        }
    }
}
