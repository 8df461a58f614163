using UnityEngine;

/// <summary>
/// Spins its object about its own up axis by Speed degrees per second while enabled.
/// </summary>
public class RotateAround : MonoBehaviour
{
    [SerializeField]
    private float speed = 100f;
    public float Speed { get { return speed; } set { speed = value; } }

    void Update()
    {
        transform.localRotation = transform.localRotation * Quaternion.Euler(0f, Speed * Time.deltaTime, 0f);
    }
}
