// Stand-in for CircularGravityForce (CGF, CGF_AlignToForce): keeps the force settings and filter; applies no force.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CircularGravityForce
{
    public class CGF : MonoBehaviour
    {
        [SerializeField] private bool enable = true;
        public bool Enable { get { return enable; } set { enable = value; } }

        [SerializeField] private float forcePower;
        public float ForcePower { get { return forcePower; } set { forcePower = value; } }

        [SerializeField] private FilterProperties filterProperties = new FilterProperties();
        public FilterProperties _filterProperties { get { return filterProperties; } set { filterProperties = value; } }

        [Serializable]
        public class FilterProperties
        {
            public enum EffectType
            {
                Effect,
                DontEffect
            }

            [Serializable]
            public class GameObjectFilter
            {
                public GameObject _gameObject;
                public EffectType _effectType;
            }

            [SerializeField] private List<GameObjectFilter> gameObjectFilter = new List<GameObjectFilter>();
            public List<GameObjectFilter> _gameObjectFilter { get { return gameObjectFilter; } set { gameObjectFilter = value; } }
        }
    }

    public class CGF_AlignToForce : MonoBehaviour
    {
        public delegate void ApplyAlignToForceEvent(CGF cgf, Rigidbody rigid, Collider coll, Vector3 transPos);
        // Raised by the force solver, which this stand-in leaves out.
#pragma warning disable CS0067
        public static event ApplyAlignToForceEvent OnApplyAlignToForceEvent;
#pragma warning restore CS0067
    }
}
