/*
 * Fades a projected decal's Emission property each time the object is enabled. Awake finds the
 * property's index once; OnEnable sets the value to startEmission and starts a coroutine that
 * eases it toward endEmission, pushing each change with UpdateProjection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LlockhamIndustries.Decals;

public class EmissionDecalFade : MonoBehaviour
{
    public ProjectionRenderer decal;

    public float startEmission = 20f;
    public float endEmission;
    public float speed = 0.5f;

    /// <summary>
    /// Stays -1 when the decal has no Emission property, and OnEnable then skips the fade.
    /// </summary>
    private int emissionIndex = -1;

    void Awake()
    {
        for (int i = 0; i < decal.Properties.Length; i++)
        {
            if (decal.Properties[i].name == "Emission")
            {
                emissionIndex = i;
                break;
            }
        }
    }

    private void OnEnable()
    {
        if (emissionIndex >= 0 && decal.Properties[emissionIndex].name == "Emission")
        {
            decal.Properties[emissionIndex].value = startEmission;
            decal.UpdateProjection();
            StartCoroutine(LerpDecalEmission(startEmission, endEmission));
        }
    }

    private IEnumerator LerpDecalEmission(float startEmission, float endEmission)
    {
        float t = 0;
        while (t < 1)
        {
            // Moves the value a fraction t of its remaining distance each frame, so the change
            // starts near zero and grows as t climbs toward 1.
            decal.Properties[emissionIndex].value = Mathf.Lerp(decal.Properties[emissionIndex].value, endEmission, t);
            decal.UpdateProjection();
            t += Time.deltaTime * speed;
            yield return null;
        }
    }
}
