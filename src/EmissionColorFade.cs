/*
 * Fades the renderer's own emission color from startColor toward endColor each time the object is
 * enabled. The blend advances by speed per second, so the default of 0.5 takes about two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmissionColorFade : MonoBehaviour
{
    [ColorUsage(true, true)]
    public Color startColor = Color.white;
    [ColorUsage(true, true)]
    public Color endColor = Color.black;
    public float speed = 0.5f;

    private Renderer meshRenderer;
    private Material meshMaterial;

    void Awake()
    {
        meshRenderer = GetComponent<Renderer>();
        // Caches the per-renderer material instance so the coroutine changes only this object.
        meshMaterial = meshRenderer.material;
    }

    private void OnEnable()
    {
        StartCoroutine(LerpEmissionColor(startColor, endColor));
    }

    private IEnumerator LerpEmissionColor(Color start, Color end)
    {
        float t = 0;
        while (t < 1)
        {
            meshMaterial.SetColor("_EmissionColor", Color.Lerp(start, end, t));
            t += Time.deltaTime * speed;
            yield return null;
        }
    }
}
