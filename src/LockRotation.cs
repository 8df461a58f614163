/*
 * Keeps the world rotation captured at Start, reapplying it every frame whatever the parent does.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour
{
    private Quaternion worldRotation;

    private void Start()
    {
        worldRotation = transform.rotation;
    }

    private void Update()
    {
        transform.rotation = worldRotation;
    }
}
