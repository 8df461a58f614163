/*
 * Slides each listed door part along one local axis toward its open or closed value every frame,
 * as chosen by the Enable flag. Other code, such as a trigger, sets the flag, and the parts follow
 * it by themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour
{
    [SerializeField]
    private bool enable = false;
    public bool Enable
    {
        get { return enable; }
        set { enable = value; }
    }

    [System.Serializable]
    public class DoorPropertie
    {
        public Transform door;
        /// <summary>
        /// The first true axis in X, Y, Z order is the one used; with none set the part never
        /// moves.
        /// </summary>
        public RalnoVex.VectorBool direction;
        public float closeValue;
        public float openValue;
        /// <summary>
        /// Fraction of the remaining gap covered per second. For example, 10 with a 0.02 s frame
        /// covers 20 percent of the gap each frame, so the part slows as it nears the target.
        /// </summary>
        public float lerpSpeed = 10.0f;
    }
    public List<DoorPropertie> doorProperties;

    public virtual void Start()
    {

    }

    /// <summary>
    /// An override that skips base.Update stops the parts from moving.
    /// </summary>
    public virtual void Update()
    {
        UpdateDoors();
    }

    private void UpdateDoors()
    {
        foreach (DoorPropertie door in doorProperties)
        {
            // Compared on the first flagged axis, the one the part moves along below.
            float currentValue = door.direction.X ? door.door.localPosition.x : door.direction.Y ? door.door.localPosition.y : door.door.localPosition.z;
            float targetValue = 0;

            if (enable)
            {
                targetValue = door.openValue;
            }
            else
            {
                targetValue = door.closeValue;
            }

            // Lerp only covers part of the gap each frame, so this check keeps passing for many
            // frames until the value rounds onto the target.
            if (currentValue != targetValue)
            {
                if (door.direction.X == true)
                {
                    door.door.localPosition = Vector3.Lerp(door.door.localPosition,
                        new Vector3(targetValue,
                        door.door.transform.localPosition.y,
                        door.door.transform.localPosition.z),
                        door.lerpSpeed * Time.deltaTime);
                }
                else if (door.direction.Y == true)
                {
                    door.door.localPosition = Vector3.Lerp(door.door.localPosition,
                       new Vector3(door.door.transform.localPosition.x,
                       targetValue,
                       door.door.transform.localPosition.z),
                       door.lerpSpeed * Time.deltaTime);
                }
                else if (door.direction.Z == true)
                {
                    door.door.localPosition = Vector3.Lerp(door.door.localPosition,
                       new Vector3(door.door.transform.localPosition.x,
                       door.door.transform.localPosition.y,
                       targetValue),
                       door.lerpSpeed * Time.deltaTime);
                }
            }
        }
    }
}
