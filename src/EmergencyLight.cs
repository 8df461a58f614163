/*
 * Animates a flashing emergency light every frame from its enable flag. The pivot, the lights and
 * an optional rotator follow the flag, and while it is on, light intensity and emission pulse
 * using PingPong.
 */
using UnityEngine;

public class EmergencyLight : MonoBehaviour
{
    [HeaderAttribute("Light Properties")]
    public bool enable = false;
    public float lightIntensity = 5;
    public float lightIntensityBuffer = 1;
    public float lightIntensitySpeed = 5;
    public float emissionIntensity = 1.5f;
    public float emissionIntensityBuffer = 0.1f;
    public float emissionIntensitySpeed = 5;
    public Color onColor;
    public Color offColor;
    public bool rotate = false;
    public float rotateSpeed = 400.0f;

    [HeaderAttribute("Assets Needed")]
    public GameObject lightPivot;
    public MeshRenderer lgihtMeshRenderer;
    public Light[] lightsUsed;

    private Material lightMaterial;
    private RotateAround rotateAround;

    void Start()
    {
        // Reading material gives this renderer its own copy, so emission changes stay local to
        // this light.
        lightMaterial = lgihtMeshRenderer.material;
        rotateAround = lightPivot.GetComponent<RotateAround>();
    }

    void Update()
    {
        SetupLight();
    }

    public void SetupLight()
    {
        lightPivot.SetActive(enable);

        foreach (Light _light in lightsUsed)
        {
            _light.enabled = enable;
        }

        rotateAround.enabled = (enable && rotate);
        rotateAround.Speed = rotateSpeed;

        if(enable)
        {
            foreach (Light _light in lightsUsed)
            {
                _light.color = onColor;
                // PingPong runs from 0 up to lightIntensity and back, plus the buffer. With the
                // defaults, intensity swings between 1 and 6, changing at 5 units per second.
                _light.intensity = Mathf.PingPong(Time.time * lightIntensitySpeed, lightIntensity) + lightIntensityBuffer;
            }

            // Emission follows the same pattern, 0.1 to 1.6 with the defaults, converted to gamma
            // space before scaling the color.
            lightMaterial.SetColor("_EmissionColor", onColor * Mathf.LinearToGammaSpace(Mathf.PingPong(Time.time * emissionIntensitySpeed, emissionIntensity) + emissionIntensityBuffer));
        }
        else
        {
            lightMaterial.SetColor("_EmissionColor", offColor);
        }
    }
}
