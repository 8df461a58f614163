/*
 * Destroys its own GameObject whenever this component is disabled, including when the object is
 * deactivated.
 */
using UnityEngine;
using LlockhamIndustries.Decals;

public class DecalMonitor : MonoBehaviour
{
    public ProjectionRenderer projectionRenderer;

    private void OnDisable()
    {
        Destroy(gameObject);
    }
}
