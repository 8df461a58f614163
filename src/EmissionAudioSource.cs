/*
 * Pulses a renderer's emission color with the loudness of an audio source. While enabled and
 * playing, Update samples the clip at the playback position once per updateStep. It averages the
 * absolute sample values into a loudness and scales the base color by glowAmount plus loudness
 * times glowMultiplier. Otherwise the emission goes back to the color read during setup.
 */
using UnityEngine;

public class EmissionAudioSource : MonoBehaviour
{
    [Header("EmissionAudioSource")]
    public bool enable;

    [Header("Audio Properties")]
    public AudioSource audioSource;
    public Renderer audioRenderer;

    public float glowAmount = 0.4f;
    public float glowMultiplier = 0.4f;
    
    [Header("Color Options")]
    public bool useStartColor = true;
    [ColorUsage(true, true)]
    public Color customColor = Color.white;

    public float updateStep = 0.1f;
    public int sampleDataLength = 1024;

    private float currentUpdateTime;
    private float clipLoudness;
    private float[] clipSampleData;
    private Material audioMaterial;

    private Color startColor;

    private void Awake()
    {
        SetupEmissionAudioSource();
    }

    public void SetupEmissionAudioSource()
    {
        // Renderer.material gives this renderer its own material instance, so the color changes do
        // not reach other objects that share the asset.
        audioMaterial = audioRenderer.material;
        clipSampleData = new float[sampleDataLength];
        startColor = audioMaterial.GetColor("_EmissionColor");
    }

    private void Update()
    {
        if (enable && audioSource.isPlaying)
        {
            currentUpdateTime += Time.deltaTime;
            if (currentUpdateTime >= updateStep)
            {
                // Resetting to zero rather than subtracting updateStep drops any overshoot, so
                // sampling happens at most once per frame.
                currentUpdateTime = 0f;
                audioSource.clip.GetData(clipSampleData, audioSource.timeSamples);
                clipLoudness = 0f;
                foreach (var sample in clipSampleData)
                {
                    clipLoudness += Mathf.Abs(sample);
                }
                // Example: absolute samples summing to 256 over 1024 give loudness 0.25, and with
                // both glow values at 0.4 the color is scaled by 0.4 + 0.25 × 0.4 = 0.5.
                clipLoudness /= sampleDataLength;
                SetVolumeOnMaterial(clipLoudness);
            }
        }
        else
        {
            // Runs every frame while the component is disabled or the source is silent, restoring
            // the full start color.
            ResetAudioColor();
        }
    }

    private void SetVolumeOnMaterial(float clipLoudness)
    {
        if (useStartColor)
        {
            audioMaterial.SetColor("_EmissionColor", startColor * (glowAmount + clipLoudness * glowMultiplier));
        }
        else
        {
            audioMaterial.SetColor("_EmissionColor", customColor * (glowAmount + clipLoudness * glowMultiplier));
        }
    }

    public void ResetAudioColor()
    {
        audioMaterial.SetColor("_EmissionColor", startColor);
    }
}
