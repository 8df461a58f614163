using UnityEngine;

/// <summary>
/// Tints the emission and trail from Color1 of the spawning config, with the emission scaled by
/// Float1.
/// </summary>
public class LazerBullet : Bullet
{
    [Header("Lazer Components")]
    public MeshRenderer meshRenderer;
    Material meshMaterial;
    Material trailRendererMaterial;

    public override void Awake()
    {
        base.Awake();

        // Reading .material gives each bullet its own material copy, so tinting one bullet leaves
        // the others unchanged. A bullet may have no trail.
        meshMaterial = meshRenderer.material;
        if (trailRenderer != null)
            trailRendererMaterial = trailRenderer.material;
    }

    public override void OnSpawnFromPrefabConfigEvent(RalnoVex.SpawnablePrefabConfig spawnablePrefabConfig)
    {
        base.OnSpawnFromPrefabConfigEvent(spawnablePrefabConfig);

        // The spawn event is static, so only the instance this config just spawned is tinted.
        if (spawnablePrefabConfig.LastSpawned == transform)
        {
            meshMaterial.SetColor("_EmissionColor", spawnablePrefabConfig.advancedOptions.Color1 * spawnablePrefabConfig.advancedOptions.Float1);
            if (trailRenderer != null)
            {
                trailRendererMaterial.SetColor("_TintColor", spawnablePrefabConfig.advancedOptions.Color1);
            }
           
        }
    }
}
