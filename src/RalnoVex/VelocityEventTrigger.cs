/*
 * Reads the speed of this object's Rigidbody each physics step, turns it into a scale between the
 * min and max speeds, and fires enter and exit events as that scale crosses each event's
 * threshold. FixedUpdate first picks the speed to use, optionally reporting the max speed while
 * the body is still speeding up, then stores the scale, then walks the thresholds in list order.
 * The per-event flags and the startAtMax and iterateOnce flags are reset in OnEnable. The scale
 * also tints a gizmo sphere from green toward red.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    public class VelocityEventTrigger : MonoBehaviour
    {
        [SerializeField]
        private float minVelocity;
        [SerializeField]
        private float maxVelocity;
        [SerializeField]
        private bool startAtMax;
        [SerializeField]
        private bool iterateOnce;

        [SerializeField]
        private List<VelocityEvent> velocityEvents;

        [SerializeField]
        [ReadOnly]
        private float velocityScale;
        [SerializeField]
        [ReadOnly]
        private float velocityMagnitude;

        [SerializeField]
        [Header("Debug")]
        private bool debugVelocity;

        public float MinVelocity { get { return minVelocity; } set { minVelocity = value; } }
        public float MaxVelocity { get { return maxVelocity; } set { maxVelocity = value; } }
        public bool StartAtMax { get { return startAtMax; } set { startAtMax = value; } }
        public bool IterateOnce { get { return iterateOnce; } set { iterateOnce = value; } }
        public List<VelocityEvent> VelocityEvents { get { return velocityEvents; } set { velocityEvents = value; } }
        public float VelocityScale { get { return velocityScale; } set { velocityScale = value; } }
        public float VelocityMagnitude { get { return velocityMagnitude; } set { velocityMagnitude = value; } }
        float lastVelocityMagnitude;
        Rigidbody targetRigidbody;

        private void OnDrawGizmos()
        {
            Color startColor = Color.green;
            startColor.a = 0.25f;
            Color endColor = Color.red;
            endColor.a = 0.5f;

            Gizmos.color = Color.Lerp(startColor, endColor, velocityScale);
            Gizmos.DrawSphere(transform.position, 0.25f);
        }

        private void Awake()
        {
            // Fetched once here and read on every FixedUpdate, so the object needs a Rigidbody.
            targetRigidbody = GetComponent<Rigidbody>();
        }

        bool startAtMaxFlag;
        bool iterateOnceEnterFlag;
        bool iterateOnceExitFlag;
        private void OnEnable()
        {
            velocityScale = 0f;
            velocityMagnitude = 0f;
            // -1 is below any magnitude, so the first step after enabling always passes the
            // not-slowing check in the startAtMax branch.
            lastVelocityMagnitude = -1;
            startAtMaxFlag = false;
            iterateOnceEnterFlag = false;
            iterateOnceExitFlag = false;

            for (int i = 0; i < velocityEvents.Count; i++)
            {
                velocityEvents[i].triggerEventFlag = false;
            }
        }

        private void FixedUpdate()
        {
            if (debugVelocity)
            {
                Debug.Log(targetRigidbody.velocity.magnitude);
            }
            
            // With startAtMax, the reported magnitude stays at maxVelocity while the real speed is
            // under max and has not dropped since the last step; once it drops or reaches max,
            // startAtMaxFlag is set and the real speed is used from then on. E.g. max 10 and
            // speeds 3, 4, 3.5 report 10, 10, then 3.5.
            if (startAtMax)
            {
                // if targetRigidbody is less than the max velocity provided
                if (targetRigidbody.velocity.magnitude < maxVelocity)
                {
                    // check if targetRigidbody velocity magnitude has not dropped below the last velocity magnitude
                    // and make sure it will not cause the velocity scale to bounce back and forth by having a flag which is only true one
                    if (targetRigidbody.velocity.magnitude >= lastVelocityMagnitude && !startAtMaxFlag)
                    {
                        velocityMagnitude = maxVelocity;
                    }
                    else
                    {
                        // else just set velocity magnitude to the targetRigidbody
                        velocityMagnitude = targetRigidbody.velocity.magnitude;
                        startAtMaxFlag = true;
                    }
                }
                else
                {
                    velocityMagnitude = targetRigidbody.velocity.magnitude;
                    startAtMaxFlag = true;
                }
            }
            else
            {
                // clamp scale based on velocity
                velocityMagnitude = targetRigidbody.velocity.magnitude;
                startAtMaxFlag = true;
            }

            velocityScale = Math.ClampScale(minVelocity, maxVelocity, velocityMagnitude);

            // set last velocity mag.
            lastVelocityMagnitude = targetRigidbody.velocity.magnitude;

            // create velocity events based on the velocity provided
            for (int i = 0; i < velocityEvents.Count; i++)
            {
                // Each event toggles on its flag: when unset, it fires its enter event once the
                // scale reaches its value; when set, it fires its exit event once the scale falls
                // below. E.g. with value 0.5, scales 0.4, 0.6, 0.7, 0.3 give an enter at 0.6 and
                // an exit at 0.3.
                if (!velocityEvents[i].triggerEventFlag)
                {
                    // With iterateOnce on, after any enter has fired, reaching another untriggered
                    // event ends the whole step; this flag is cleared only in OnEnable, so events
                    // further down the list stay out until the component is enabled again.
                    if (iterateOnce && iterateOnceEnterFlag)
                    {
                        return;
                    }

                    // if scale is greater than or equal to the event velocity then trigger event
                    if (velocityScale >= velocityEvents[i].velocityValue)
                    {
                        velocityEvents[i].velocityEnterEvent.Invoke();
                        velocityEvents[i].triggerEventFlag = true;
                        iterateOnceEnterFlag = true;
                    }
                }
                else
                {
                    // Likewise, once any exit has fired, reaching a triggered event ends the step,
                    // so further exits wait until the component is enabled again.
                    if (iterateOnce && iterateOnceExitFlag)
                    {
                        return;
                    }

                    if (velocityScale < velocityEvents[i].velocityValue)
                    {
                        velocityEvents[i].velocityExitEvent.Invoke();
                        velocityEvents[i].triggerEventFlag = false;
                        iterateOnceExitFlag = true;
                    }
                }
            }

        }

        [System.Serializable]
        public class VelocityEvent
        {
            [Range(0, 1)]
            public float velocityValue;
            public UnityEvent velocityEnterEvent;
            public UnityEvent velocityExitEvent;

            [ReadOnly]
            public bool triggerEventFlag;
        }

    }
}
