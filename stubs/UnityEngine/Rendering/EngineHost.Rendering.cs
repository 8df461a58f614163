// Stand-in for the Unity engine: the host-side entry for rendering parts, delivering a particle collision.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// One particle of ps hits other: the event is held on ps while OnParticleCollision(other) goes to
        /// ps's GameObject, where GetCollisionEvents reads it.
        /// </summary>
        public static void QueueParticleCollision(ParticleSystem ps, GameObject other, Vector3 point, Vector3 normal, Vector3 velocity)
        {
            var entry = new KeyValuePair<GameObject, ParticleCollisionEvent>(other, new ParticleCollisionEvent { intersection = point, normal = normal, velocity = velocity });
            ps.collisionEvents.Add(entry);
            ps.gameObject.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
            ps.collisionEvents.Remove(entry);
        }
    }
}
