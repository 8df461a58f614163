/*
 * Raises UnityEvents when this object's collider hits another, choosing them by the other
 * collider's shared physic material. On each collision every list entry whose material matches
 * fires its own event, and the not-found event fires only when no entry matched. With fireOnce
 * set, the first collision after enabling sets a flag that ignores all later collisions until the
 * component is enabled again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    public class PhysicMaterialEventTrigger : MonoBehaviour
    {
        [SerializeField]
        [Header("Setting Properties")]
        private bool fireOnce;
        [SerializeField]
        [Header("Physic Material Properties")]
        private List<PhysicPropertie> physicPropertie;
        [Space]
        [SerializeField]
        private UnityEvent physicMaterialNotFoundEvent;

        public bool _fireOnce { get { return fireOnce; } set { fireOnce = value; } }
        public List<PhysicPropertie> _physicPropertie { get { return physicPropertie; } set { physicPropertie = value; } }
        public UnityEvent PhysicMaterialNotFoundEvent { get { return physicMaterialNotFoundEvent; } set { physicMaterialNotFoundEvent = value; } }

        /// <summary>
        /// Set after a collision when fireOnce is on and cleared in OnEnable, so disabling and
        /// re-enabling the component arms it again.
        /// </summary>
        bool foundOnceFlag;
        private void OnEnable()
        {
            foundOnceFlag = false;
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (!foundOnceFlag)
            {
                bool foundPhysMatProperty = false;

                // The loop runs to the end instead of stopping at the first hit, so two entries
                // naming the same material both fire; an entry left without a material matches a
                // collider with no shared material, since both sides compare as null.
                for (int i = 0; i < _physicPropertie.Count; i++)
                {
                    // if next physic sounds material is equal to material then set true
                    if (_physicPropertie[i]._physicMaterial == collision.collider.sharedMaterial)
                    {
                        // trigger a physic material event to call any event it should
                        _physicPropertie[i].PhysicMaterialEvent.Invoke();
                        foundPhysMatProperty = true;
                    }
                }

                if (!foundPhysMatProperty)
                {
                    physicMaterialNotFoundEvent.Invoke();
                }

                // The flag is set whether a material event or the not-found event fired.
                if (fireOnce)
                {
                    foundOnceFlag = true;
                }

            }
        }

        [System.Serializable]
        public class PhysicPropertie
        {
            [SerializeField]
            private PhysicMaterial physicMaterial;
            [SerializeField]
            private UnityEvent physicMaterialEvent;

            public PhysicMaterial _physicMaterial { get { return physicMaterial; } set { physicMaterial = value; } }
            public UnityEvent PhysicMaterialEvent { get { return physicMaterialEvent; } set { physicMaterialEvent = value; } }
        }
    }
}
