/*
 * Listens for unit deaths. When the watched unit dies, it swaps that unit's head, body and hand
 * renderers to the profile's materials and tints them with the profile's secondary color. The head
 * and body renderers also have their emission set to black.
 */
using UnityEngine;

public class MaterialChangeOnDeath : MonoBehaviour
{
    public Unit targetUnit;
    public UnitProfile _unitProfile;

    // Start is called before the first frame update
    void Start()
    {
        // Subscribing in Start and unsubscribing in OnDestroy keeps the static event from calling
        // into a destroyed component.
        UnitManager.OnUnitDeath += UnitManager_OnUnitDeath;
    }

    private void OnDestroy()
    {
        UnitManager.OnUnitDeath -= UnitManager_OnUnitDeath;
    }

    /// <summary>
    /// The event fires for every unit, so it is filtered to the part whose unit is `targetUnit`.
    /// </summary>
    private void UnitManager_OnUnitDeath(UnitPart unitPart, Vector3 hitPoint, Vector3 hitNormal, float hitVelocity)
    {
        // Death;
        if (unitPart.unit == targetUnit)
        {
            SetupUnitProfile();
        }
    }

    void SetupUnitProfile()
    {
        if (targetUnit.headRenderer != null)
        {
            if (_unitProfile.headMaterial != null)
            {
                // Reading `Renderer.material` gives this renderer its own material instance, so
                // the emission and color changes below affect only this unit. When a profile
                // material is null, the existing material is tinted instead.
                targetUnit.headRenderer.material = _unitProfile.headMaterial;
            }
            targetUnit.headRenderer.material.SetColor("_EmissionColor", Color.black);
            targetUnit.headRenderer.material.color = _unitProfile.secondaryColor;
        }

        if (targetUnit.bodyRenderer != null)
        {
            if (_unitProfile.bodyMaterial != null)
            {
                targetUnit.bodyRenderer.material = _unitProfile.bodyMaterial;
            }
            targetUnit.bodyRenderer.material.SetColor("_EmissionColor", Color.black);
            targetUnit.bodyRenderer.material.color = _unitProfile.secondaryColor;
        }

        if (targetUnit.leftHandRenderer)
        {
            if (_unitProfile.handMaterial != null)
            {
                targetUnit.leftHandRenderer.material = _unitProfile.handMaterial;
            }
            // Hand renderers get the tint but no emission change.
            targetUnit.leftHandRenderer.material.color = _unitProfile.secondaryColor;
        }

        if (targetUnit.rightHandRenderer)
        {
            if (_unitProfile.handMaterial != null)
            {
                targetUnit.rightHandRenderer.material = _unitProfile.handMaterial;
            }
            targetUnit.rightHandRenderer.material.color = _unitProfile.secondaryColor;
        }
    }
}
