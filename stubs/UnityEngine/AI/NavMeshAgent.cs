// Stand-in for the Unity engine (UnityEngine.AI.NavMeshAgent): no navigation mesh; each frame it moves its transform straight toward the destination at speed.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Speed = 3.5f;

        [NonSerialized] private bool hasDestination;
        [NonSerialized] private Vector3 target;

        public float radius { get => m_Radius; set => m_Radius = value; }
        public Vector3 destination => target;

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasDestination = true;
            return true;
        }

        internal override void EngineUpdate()
        {
            if (!hasDestination)
                return;
            transform.position = Vector3.MoveTowards(transform.position, target, m_Speed * Time.deltaTime);
        }
    }
}
