// Stand-in for the Unity engine (UnityEngine.ParticleSystem): keeps the module values the scripts set; emits no particles.
// Collision events come from the host (EngineHost.QueueParticleCollision).
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private MinMaxGradient startColor = Color.white;
        private MinMaxGradient colorOverLifetimeColor = Color.white;
        internal readonly List<KeyValuePair<GameObject, ParticleCollisionEvent>> collisionEvents = new List<KeyValuePair<GameObject, ParticleCollisionEvent>>();

        public MainModule main => new MainModule(this);

        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public void Play()
        {
        }

        /// <summary>
        /// A handle that reads and writes the system's own values, so a copy of it still changes the system.
        /// </summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient color
            {
                get { return system.colorOverLifetimeColor; }
                set { system.colorOverLifetimeColor = value; }
            }
        }

        /// <summary>
        /// A single colour or a gradient.
        /// </summary>
        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;

            public MinMaxGradient(Color color)
            {
                this.color = color;
                gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                color = Color.white;
                this.gradient = gradient;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }

            public static implicit operator MinMaxGradient(Gradient gradient)
            {
                return new MinMaxGradient(gradient);
            }
        }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 velocity { get; internal set; }
    }

    public static class ParticlePhysicsExtensions
    {
        /// <summary>
        /// Fills collisionEvents with the events the system has queued against other and returns their count.
        /// </summary>
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject other, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            foreach (KeyValuePair<GameObject, ParticleCollisionEvent> entry in ps.collisionEvents)
            {
                if (ReferenceEquals(entry.Key, other))
                    collisionEvents.Add(entry.Value);
            }
            return collisionEvents.Count;
        }
    }
}
