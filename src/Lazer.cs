/*
 * Draws a two-point line from this object to a target each frame. While the capture camera is
 * enabled it hides the line and the target and skips the update; with no CaptureCameraManager
 * instance the line is always drawn.
 */
using UnityEngine;

public class Lazer : MonoBehaviour
{
    public LineRenderer lazer;
    public Transform target;

    private void Start()
    {
        lazer.positionCount = 2;
    }

    private void Update()
    {
        if (CaptureCameraManager.Instance != null)
        {
            lazer.enabled = !CaptureCameraManager.Instance.IsEnabled;
            target.gameObject.SetActive(!CaptureCameraManager.Instance.IsEnabled);

            if (CaptureCameraManager.Instance.IsEnabled)
            {
                return;
            }
        }

        lazer.SetPosition(0, transform.position);
        lazer.SetPosition(1, target.position);
    }
}
