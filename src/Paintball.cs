/*
 * Gives each paintball a random color from randomColors when spawned, writing it into the
 * spawner's advanced options before tinting the mesh.
 */
using UnityEngine;

public class Paintball : Bullet
{
    public Renderer painballMesh;
    public Color[] randomColors;

    public override void OnSpawnFromPrefabConfigEvent(RalnoVex.SpawnablePrefabConfig spawnablePrefabConfig)
    {
        base.OnSpawnFromPrefabConfigEvent(spawnablePrefabConfig);

        if (spawnablePrefabConfig.LastSpawned == transform)
        {

            // The int max is exclusive, so any index from 0 to Length-1 can be picked; an empty
            // array throws.
            spawnablePrefabConfig.advancedOptions.Color1 = randomColors[Random.Range(0, randomColors.Length)];

            painballMesh.material.color = spawnablePrefabConfig.advancedOptions.Color1;
        }
    }
}
