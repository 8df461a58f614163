/*
 * Each frame moves a list of transforms along chosen local axes toward one of two stored
 * positions, picking enableValue or disableValue by the shared enable flag. Update calls
 * UpdateTransform, which eases each target a fraction of the remaining gap per frame until it is
 * within validDistance. Looping entries then swap their two values, so the following frames head
 * back the other way.
 */
using UnityEngine;

namespace RalnoVex
{
    public class ToggleTransforms : MonoBehaviour
    {
        [System.Serializable]
        public class TogglePropertie
        {
            public Transform target;

            public VectorBool direction;

            public float disableValue;

            public float enableValue;

            public float lerpSpeed = 10f;

            public float validDistance = 0.01f;

            // if true insted of disabling, it will swap the enable and disable, so it will flow like back and forwards
            public bool loop;
        }

        [SerializeField]
        bool enable = false;

        public bool Enable { get => enable; set => enable = value; }

        public System.Collections.Generic.List<TogglePropertie> toggleProperties;

        // Start is called before the first frame update
        public void Start()
        {
        }

        // Update is called once per frame
        public void Update()
        {
            UpdateTransform();
        }

        void UpdateTransform()
        {
            foreach (var togle in toggleProperties)
            {
                // Distance is measured on the first flagged axis in X, Y, Z order. With no axis
                // flagged it stays 0 and nothing is moved.
                float currentValue = 0f;

                if (togle.direction.X)
                {
                    currentValue = togle.target.transform.localPosition.x;
                }
                else if (togle.direction.Y)
                {
                    currentValue = togle.target.transform.localPosition.y;
                }
                else if (togle.direction.Z)
                {
                    currentValue = togle.target.transform.localPosition.z;
                }

                // set the enable or disable target position
                float endValue = 0f;
                if (enable)
                {
                    endValue = togle.enableValue;
                }
                else
                {
                    endValue = togle.disableValue;
                }

                // Lerp uses t = lerpSpeed * deltaTime, so 10 * 0.016 = 0.16 covers 16% of the
                // remaining gap per frame. Vector3.Lerp clamps t above 1, snapping straight to the
                // end value.
                if (ValidateDistance(currentValue, endValue, togle.validDistance))
                {
                    if (togle.direction.X)
                    {
                        togle.target.localPosition = Vector3.Lerp(togle.target.localPosition, new Vector3(endValue, togle.target.transform.localPosition.y, togle.target.transform.localPosition.z), togle.lerpSpeed * Time.deltaTime);
                    }
                    // These checks are independent, so every flagged axis is moved, and each step
                    // reads the position already updated by the one before.
                    if (togle.direction.Y)
                    {
                        togle.target.localPosition = Vector3.Lerp(togle.target.localPosition, new Vector3(togle.target.transform.localPosition.x, endValue, togle.target.transform.localPosition.z), togle.lerpSpeed * Time.deltaTime);
                    }

                    if (togle.direction.Z)
                    {
                        togle.target.localPosition = Vector3.Lerp(togle.target.localPosition, new Vector3(togle.target.transform.localPosition.x, togle.target.transform.localPosition.y, endValue), togle.lerpSpeed * Time.deltaTime);
                    }
                }
                // if the position is valid and it should loop change the end position
                else if (togle.loop)
                {
                    // Swapping the stored values leaves enable unchanged. With loop set and enable
                    // held fixed, the target ping-pongs between the two positions.
                    var enableValue = togle.enableValue;
                    var disableValue = togle.disableValue;
                    togle.enableValue = disableValue;
                    togle.disableValue = enableValue;
                }
            }
        }

        bool ValidateDistance(float currentValue, float endValue, float validDistance)
        {
            // True while still farther than validDistance, meaning keep moving. For example, 0.5
            // against 0.505 with 0.01 gives false, so the target counts as arrived.
            return Mathf.Abs(currentValue - endValue) > validDistance;
        }
    }
}
