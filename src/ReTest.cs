/*
 * Moves objects with the findTag tag to layer 0, Unity's Default layer, while they are inside this
 * trigger, and to layer 10 when they leave, whatever layer they had before.
 */
using UnityEngine;
using RalnoVex;

public class ReTest : MonoBehaviour
{
    public string findTag = "GoalResource";

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(findTag))
        {
            other.gameObject.layer = 0;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(findTag))
        {
            other.gameObject.layer = 10;
        }
    }
}
