// Stand-in for the Unity engine (UnityEngine.Rigidbody): keeps its values, moves its transform by velocity each physics step, solves no collisions.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private Vector3 _velocity;
        private Vector3 _angularVelocity;
        // Seconds left before a slow body falls asleep; setting a velocity wakes it.
        private float wakeCounter = WakeTime;
        private const float WakeTime = 0.4f;

        public Vector3 velocity { get { return _velocity; } set { _velocity = value; wakeCounter = WakeTime; } }
        public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; wakeCounter = WakeTime; } }
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;

        public bool IsSleeping()
        {
            return wakeCounter <= 0f;
        }

        internal override void EngineFixedUpdate()
        {
            if (isKinematic)
                return;
            float dt = Time.fixedDeltaTime;
            _velocity *= Mathf.Clamp01(1f - drag * dt);
            _angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.position += _velocity * dt;
            if (_angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(_angularVelocity.magnitude * dt * Mathf.Rad2Deg, _angularVelocity.normalized) * transform.rotation;
            // Slow means under the engine's default sleep threshold (energy 0.005 per unit mass).
            bool slow = _velocity.sqrMagnitude < 0.01f && _angularVelocity.sqrMagnitude < 0.01f;
            wakeCounter = slow ? wakeCounter - dt : WakeTime;
        }
    }
}
