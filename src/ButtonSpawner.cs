/*
 * Mirrors one switch button's state on a set of light renderers, and resets that button when the
 * item it spawned is despawned. It listens to three static events. Each handler filters for its
 * own button, its own prefab config or the item it remembered, so many instances can share the
 * same events. Start hides every light. OnDestroy removes the subscriptions so that no handler
 * keeps running on a destroyed object.
 */
using RalnoVex;
using UnityEngine;

public class ButtonSpawner : MonoBehaviour
{
    public SwitchButton switchButton;
    public SpawnableItems spawnableItems;

    public Renderer[] liteRenderers;

    /// <summary>
    /// Transform of the last item spawned through spawnableItems' config; stays null until the
    /// first matching spawn event.
    /// </summary>
    private Transform spawnedItem;

    void Start()
    {
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig += SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        SpawnablePrefab.OnDespawn += SpawnablePrefab_OnDespawn;
        SwitchButton.OnStateChangeEvent += SwitchButton_OnStateChangeEvent;
        for (int i = 0; i < liteRenderers.Length; i++)
        {
            if (liteRenderers[i] != null)
            {
                liteRenderers[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnDestroy()
    {
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig -= SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        SpawnablePrefab.OnDespawn -= SpawnablePrefab_OnDespawn;
        SwitchButton.OnStateChangeEvent -= SwitchButton_OnStateChangeEvent;
    }

    private void SpawnablePrefab_OnDespawn(SpawnablePrefab spawnablePrefab)
    {
        // Only the tracked item counts; despawns of any other prefab are ignored.
        if(spawnablePrefab.transform == spawnedItem)
        {
            switchButton.ResetButton();
        }
    }

    private void SpawnablePrefabConfig_OnSpawnFromPrefabConfig(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        if (spawnableItems != null && spawnableItems.spawnablePrefabConfig == spawnablePrefabConfig)
        {
            spawnedItem = spawnableItems.spawnablePrefabConfig.LastSpawned;
        }
    }

    private void SwitchButton_OnStateChangeEvent(SwitchButton switchButton)
    {
        if (this.switchButton == switchButton)
        {
            for (int i = 0; i < liteRenderers.Length; i++)
            {
                if (liteRenderers[i] != null)
                {
                    // Idle hides the light, while Off and On show it tinted with the button's
                    // offLightColor or onLightColor. Null entries in the array are skipped.
                    switch (this.switchButton._buttonState)
                    {
                        case SwitchButton.ButtonState.Idle:
                            liteRenderers[i].gameObject.SetActive(false);
                            break;
                        case SwitchButton.ButtonState.Off:
                            liteRenderers[i].gameObject.SetActive(true);
                            // Reading material gives each renderer its own material instance, so
                            // the tint does not spread to other objects sharing the asset.
                            liteRenderers[i].material.SetColor("_Color", switchButton.offLightColor);
                            break;
                        case SwitchButton.ButtonState.On:
                            liteRenderers[i].gameObject.SetActive(true);
                            liteRenderers[i].material.SetColor("_Color", switchButton.onLightColor);
                            break;
                    }

                }
            }
        }
    }

    
}
