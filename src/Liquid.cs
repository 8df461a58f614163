/*
 * An impact effect that also tints its own particle systems with the spawning config's Color1. The
 * tint is applied after the base class has run its chained child spawns.
 */
using System.Collections.Generic;
using UnityEngine;
using RalnoVex;

public class Liquid : ImpactEffect
{
    [Header("Particles Effects")]
    public List<ParticleSystem> effects;

    /// <summary>
    /// Only stored here; this class never reads it.
    /// </summary>
    private Transform collisionExclusion;
    public Transform CollisionExclusion
    {
        get
        {
            return collisionExclusion;
        }
        set
        {
            collisionExclusion = value;
        }
    }

    public override void OnSpawnFromPrefabConfigEvent(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        base.OnSpawnFromPrefabConfigEvent(spawnablePrefabConfig);

        if (spawnablePrefabConfig.LastSpawned == transform)
        {
            SetLiquidColor(spawnablePrefabConfig.advancedOptions.Color1);
        }
    }

    private void SetLiquidColor(Color color)
    {
        for (int i = 0; i < effects.Count; i++)
        {
            // MainModule is a struct handle, and assigning through this local copy still updates
            // the particle system.
            ParticleSystem.MainModule main = effects[i].main;
            main.startColor = color;
        }
    }
}
