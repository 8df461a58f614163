// Stand-in for the Unity engine (UnityEngine.Collision, ContactPoint): the contact data EngineHost.Contact fills in.
namespace UnityEngine
{
    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Collider collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }
}
