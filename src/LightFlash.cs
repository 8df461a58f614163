/*
 * Configures a pooled light from its spawning config, and only on the instance just spawned:
 * Float1 becomes the despawn timer duration, Float2 the light range and Color1 the light color.
 */
using UnityEngine;
using RalnoVex;

public class LightFlash : SpawnablePrefab
{
    [Header("Light Properties")]
    public Light lightFlash;
    public Timer despawnTimer;    

    public override void OnSpawnFromPrefabConfigEvent(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        base.OnSpawnFromPrefabConfigEvent(spawnablePrefabConfig);

        if (spawnablePrefabConfig.LastSpawned == transform)
        {
            despawnTimer.Time = spawnablePrefabConfig.advancedOptions.Float1;
            lightFlash.range = spawnablePrefabConfig.advancedOptions.Float2;
            lightFlash.color = spawnablePrefabConfig.advancedOptions.Color1;
        }
    }
}
