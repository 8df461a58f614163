/*
 * When this instance is spawned, it triggers a chain of secondary spawns from its own config list.
 * Each non-null child config marked InheritAdvancedProperties first receives the parent config's
 * Color1 and Gradient1. Children whose Parent flag is set are then attached to this transform.
 */
using System.Collections.Generic;
using UnityEngine;
using RalnoVex;

public class ImpactEffect : SpawnablePrefab
{
    [SerializeField] private List<SpawnablePrefabConfig> spawnablePrefabConfigs;
    public List<SpawnablePrefabConfig> SpawnablePrefabConfigs { get => spawnablePrefabConfigs; set => spawnablePrefabConfigs = value; }

    public override void OnSpawnFromPrefabConfigEvent(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        base.OnSpawnFromPrefabConfigEvent(spawnablePrefabConfig);

        if (spawnablePrefabConfig.LastSpawned == transform)
        {
            for (int i = 0; i < SpawnablePrefabConfigs.Count; i++)
            {
                if (SpawnablePrefabConfigs[i] != null)
                {
                    if(SpawnablePrefabConfigs[i].InheritAdvancedProperties)
                    {
                        // The values are written into the shared child config, so they remain for
                        // later spawns from that config.
                        SpawnablePrefabConfigs[i].advancedOptions.Color1 = spawnablePrefabConfig.advancedOptions.Color1;
                        SpawnablePrefabConfigs[i].advancedOptions.Gradient1 = spawnablePrefabConfig.advancedOptions.Gradient1;
                    }

                    SpawnablePrefabConfigs[i].SimplySpawn();
                    
                    if (SpawnablePrefabConfigs[i].Parent)
                    {
                        // Passing true keeps the child's world position, rotation and scale when
                        // it is attached.
                        SpawnablePrefabConfigs[i].LastSpawned.SetParent(transform, true);                        
                    }
                }
            }
        }
    }
}
