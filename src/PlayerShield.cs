/*
 * Tints a pooled shield's material from the spawning config's Color1. Awake caches
 * shieldMesh.material, which in Unity gives this renderer its own material instance, so each
 * shield's color is independent. The spawn handler here does not call the base handler.
 */
using UnityEngine;
using RalnoVex;

public class PlayerShield : SpawnablePrefab
{
    [Header("Shield Properties")]
    public Follow follow;
    public MeshRenderer shieldMesh;
    private Material shieldMaterial;

    public override void Awake()
    {
        base.Awake();
        shieldMaterial = shieldMesh.material;
    }

    public override void OnSpawnFromPrefabConfigEvent(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        if (spawnablePrefabConfig.LastSpawned == transform)
        {
            SetShieldMaterialColor(spawnablePrefabConfig.advancedOptions.Color1);
        }
    }

    public void SetShieldMaterialColor(Color color)
    {
        // The shader must expose a color property with this name for the tint to show.
        shieldMaterial.SetColor("_Solid_Color", color);
    }
}
