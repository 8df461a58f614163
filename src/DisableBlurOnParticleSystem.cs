/*
 * On Start, makes the particle renderer generate motion vectors from camera movement only.
 */
using UnityEngine;

public class DisableBlurOnParticleSystem : MonoBehaviour
{
    private void Start()
    {
        GetComponent<ParticleSystemRenderer>().motionVectorGenerationMode = MotionVectorGenerationMode.Camera;
    }
}
