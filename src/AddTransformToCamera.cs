/*
 * On Start, adds this object's own transform to CMGameplayManager's focus transforms.
 */
using RalnoVex;
using UnityEngine;

public class AddTransformToCamera : MonoBehaviour
{
    private void Start()
    {
        CMGameplayManager.Instance.AddFocusTransform(transform);
    }
}
