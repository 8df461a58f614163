using UnityEngine;

namespace RalnoVex
{
    /// <summary>
    /// Casts a ray from this object along its forward axis every frame, up to MaxDistance on the
    /// layers in _layerMask, and keeps what it hit until the next cast.
    /// </summary>
    public class CustomRaycast : MonoBehaviour
    {
        #region Fields
        [SerializeField]
        private float maxDistance = Mathf.Infinity;
        [SerializeField]
        private LayerMask layerMask = -1;
        [SerializeField, ReadOnly]
        private bool isHitting;
        [SerializeField, ReadOnly]
        private Transform touching;

        private RaycastHit raycastHit;
        #endregion

        #region Properties
        public float MaxDistance { get { return maxDistance; } set { maxDistance = value; } }
        public LayerMask _layerMask { get { return layerMask; } set { layerMask = value; } }
        public bool IsHitting { get { return isHitting; } }
        /// <summary>
        /// Where the last hit was; only meaningful while IsHitting.
        /// </summary>
        public Vector3 RaycastHitPostion { get { return raycastHit.point; } }
        public Vector3 RaycastHitNormal { get { return raycastHit.normal; } }
        /// <summary>
        /// The transform hit (its rigidbody's, as RaycastHit.transform gives it), null on a miss.
        /// </summary>
        public Transform Touching { get { return touching; } }
        #endregion

        #region Event Methods
        private void Update()
        {
            isHitting = Physics.Raycast(transform.position, transform.forward, out raycastHit, MaxDistance, _layerMask);
            touching = isHitting ? raycastHit.transform : null;
        }
        #endregion
    }
}
