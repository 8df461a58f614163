/*
 * Runs the same chained child spawns as ImpactEffect. After those spawns it also applies the
 * config's Gradient1 to the color-over-lifetime module of each of its particle systems.
 */
using System.Collections.Generic;
using UnityEngine;
using RalnoVex;

public class SpecialEffect : SpawnablePrefab
{
    [Header("Playground Particles Effects")]
    public List<ParticleSystem> effects;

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
                        SpawnablePrefabConfigs[i].LastSpawned.SetParent(transform, true);
                    }
                }
            }

            for (int i = 0; i < effects.Count; i++)
            {
                // The module is a struct handle, and assigning through this local copy still
                // updates the particle system.
                ParticleSystem.ColorOverLifetimeModule col = effects[i].colorOverLifetime;
                col.color = spawnablePrefabConfig.advancedOptions.Gradient1;
            }
        }
    }
}
