/*
 * Drives a Light's color from the loudness of an audio source. While enabled and playing, once per
 * updateStep, the mean absolute sample value at the playback position scales the base color by
 * glowAmount plus loudness times glowMultiplier. Otherwise the light returns to its start color.
 */
using UnityEngine;

public class LightAudioSource : MonoBehaviour
{
    [Header("EmissionAudioSource")]
    public bool enable;

    [Header("Audio Properties")]
    public AudioSource audioSource;
    public Light audioLight;

    public float glowAmount = 0.4f;
    public float glowMultiplier = 0.4f;

    [Header("Color Options")]
    public bool useStartColor = true;
    public Color customColor = Color.white;

    public float updateStep = 0.1f;
    public int sampleDataLength = 1024;

    private float currentUpdateTime;
    private float clipLoudness;
    private float[] clipSampleData;

    private Color startColor;

    private void Awake()
    {
        clipSampleData = new float[sampleDataLength];
        // The light's color at Awake becomes both the base and the reset color; Update restores it
        // every frame while idle, which overwrites later changes to the light's color.
        startColor = audioLight.color;
    }

    private void Update()
    {
        if (enable && audioSource.isPlaying)
        {
            currentUpdateTime += Time.deltaTime;
            if (currentUpdateTime >= updateStep)
            {
                currentUpdateTime = 0f;
                audioSource.clip.GetData(clipSampleData, audioSource.timeSamples);
                clipLoudness = 0f;
                foreach (var sample in clipSampleData)
                {
                    clipLoudness += Mathf.Abs(sample);
                }
                clipLoudness /= sampleDataLength;
                SetVolumeOnLight(clipLoudness);
            }
        }
        else
        {
            ResetAudioColor();
        }
    }

    private void SetVolumeOnLight(float clipLoudness)
    {
        if (useStartColor)
        {
            // Example: loudness 0.1 with both glow values at 0.4 scales the light to 0.4 + 0.1 ×
            // 0.4 = 0.44 of its start color.
            audioLight.color = startColor * (glowAmount + clipLoudness * glowMultiplier);
        }
        else
        {
            audioLight.color = customColor * (glowAmount + clipLoudness * glowMultiplier);
        }
    }

    public void ResetAudioColor()
    {
        audioLight.color = startColor;
    }
}
