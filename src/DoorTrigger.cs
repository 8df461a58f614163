/*
 * Holds a door open while a non-trigger collider on an allowed layer and tag stays inside.
 * FixedUpdate clears the door flag each physics step, then OnTriggerStay sets it again for as long
 * as something qualifies. onEnable fires once per opening, because eventFlag resets only after a
 * step in which nothing held the door open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DoorTrigger : MonoBehaviour
{
    public Door door;
    [HeaderAttribute("Filters")]
    public LayerMask layer = -1;
    [SerializeField]
    private List<string> tags;
    public List<string> Tags
    {
        get { return tags; }
        set { tags = value; }
    }
    public bool isEmpty = true;

    [HeaderAttribute("Events")]
    public UnityEvent onEnable;
    private bool eventFlag = false;

    void FixedUpdate()
    {
        if (door.Enable == false)
        {
            eventFlag = false;
        }
        door.Enable = false;
    }

    private void OnTriggerStay(Collider other)
    {
        // The collider's layer bit must be set in the mask: layer 8 needs bit 256, and the default
        // of -1 allows every layer.
        if ((layer.value & (1 << other.gameObject.layer)) != (1 << other.gameObject.layer)) return;

        bool found = false;
        foreach (string tag in Tags)
        {
            if (other.gameObject.CompareTag(tag))
            {
                found = true;
                break;
            }
        }
        // An empty tag list accepts every tag.
        if (!found && Tags.Count != 0) return;

        if (!other.isTrigger)
        {
            door.Enable = true;

            if (eventFlag == false)
            {
                onEnable.Invoke();
                eventFlag = true;
            }
        }
    }
}
