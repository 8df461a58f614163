/*
 * Fires events on a collision according to the impact speed, taken as the magnitude of the two
 * bodies' relative velocity. One event is for hits slower than a minimum and one for hits faster
 * than a maximum, and each is switched on by its own flag.
 */
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    public class VelocityHitEventTrigger : MonoBehaviour
    {
        [SerializeField]
        private bool useMinVelocityEvent;
        [SerializeField]
        private float minVelocityHit = 5f;
        [SerializeField]
        private UnityEvent minVelocityEvent;

        [SerializeField]
        private bool useMaxVelocityEvent;
        [SerializeField]
        private float maxVelocityHit = 10f;
        [SerializeField]
        private UnityEvent maxVelocityEvent;

        public bool UseMinVelocityEvent { get { return useMinVelocityEvent; } set { useMinVelocityEvent = value; } }
        public float MinVelocityHit { get { return minVelocityHit; } set { minVelocityHit = value; } }
        public UnityEvent MinVelocityEvent { get { return minVelocityEvent; } set { minVelocityEvent = value; } }
        public bool UseMaxVelocityEvent { get { return useMaxVelocityEvent; } set { useMaxVelocityEvent = value; } }
        public float MaxVelocityHit { get { return maxVelocityHit; } set { maxVelocityHit = value; } }
        public UnityEvent MaxVelocityEvent { get { return maxVelocityEvent; } set { maxVelocityEvent = value; } }

        private void OnCollisionEnter(Collision collision)
        {
            float velocityHit = collision.relativeVelocity.magnitude;

            // Both tests are strict, so with the defaults 5 and 10 a hit of 3 fires the min event,
            // 12 fires the max event, and 5, 7 or 10 fire neither.
            if (useMinVelocityEvent && velocityHit < MinVelocityHit)
            {
                MinVelocityEvent.Invoke();
            }

            if (useMaxVelocityEvent && velocityHit > MaxVelocityHit)
            {
                MaxVelocityEvent.Invoke();
            }
        }
    }
}
