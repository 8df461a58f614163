// Stand-in for the Unity engine's physics solver, host side: delivers the contacts and trigger overlaps the host reports.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>a hit b at that speed: OnCollisionEnter to both sides.</summary>
        public static void Contact(GameObject a, GameObject b, float speed)
        {
            Collide(a, b, speed, "OnCollisionEnter");
        }

        /// <summary>other entered the trigger: OnTriggerEnter to both sides.</summary>
        public static void TriggerEnter(GameObject other, GameObject trigger)
        {
            Overlap(other, trigger, "OnTriggerEnter");
        }

        public static void TriggerStay(GameObject other, GameObject trigger)
        {
            Overlap(other, trigger, "OnTriggerStay");
        }

        public static void TriggerExit(GameObject other, GameObject trigger)
        {
            Overlap(other, trigger, "OnTriggerExit");
        }

        private static void Collide(GameObject a, GameObject b, float speed, string message)
        {
            Collider colliderA = a.GetComponentInChildren<Collider>(), colliderB = b.GetComponentInChildren<Collider>();
            if (Physics.IsIgnored(colliderA, colliderB))
                return;
            Collision onA = Hit(a, b, colliderB, speed), onB = Hit(b, a, colliderA, speed);
            Send(a, colliderA, message, onA);
            Send(b, colliderB, message, onB);
        }

        // What self feels when other hits it: the other's side of the contact, normal pointing from other to self.
        private static Collision Hit(GameObject self, GameObject other, Collider otherCollider, float speed)
        {
            Vector3 from = other.transform.position, to = self.transform.position, normal = (to - from).normalized;
            ContactPoint contact = new ContactPoint { point = (from + to) * 0.5f, normal = normal };
            return new Collision { relativeVelocity = normal * speed, contacts = new[] { contact }, collider = otherCollider, gameObject = other };
        }

        private static void Overlap(GameObject other, GameObject trigger, string message)
        {
            Collider otherCollider = other.GetComponentInChildren<Collider>(), triggerCollider = trigger.GetComponentInChildren<Collider>();
            if (Physics.IsIgnored(otherCollider, triggerCollider))
                return;
            Send(trigger, triggerCollider, message, otherCollider);
            Send(other, otherCollider, message, triggerCollider);
        }

        // To the collider's object and, if another, its rigidbody's object; inactive objects get nothing.
        private static void Send(GameObject self, Collider own, string message, object argument)
        {
            GameObject target = own != null ? own.gameObject : self;
            Rigidbody body = own != null ? own.attachedRigidbody : null;
            if (target.activeInHierarchy)
                target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != target && body.gameObject.activeInHierarchy)
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
        }
    }
}
