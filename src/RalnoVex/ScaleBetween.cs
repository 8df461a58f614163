/*
 * Rescales its object every frame from the distance to a target, which is the main camera, a
 * Transform or a fixed point. The scale blends uniformly from MinimumDistanceScale at
 * MinimumDistance to MaximumDistanceScale at MaximumDistance, optionally multiplied by the
 * distance itself.
 */
using UnityEngine;

namespace RalnoVex
{
    public class ScaleBetween : MonoBehaviour
    {
        public enum TargetType
        {
            MainCamera,
            Transform,
            Vector
        }
        [SerializeField, Header("Target Properties")]
        private TargetType _targetType;
        public TargetType targetType { get { return _targetType; } set { _targetType = value; } }
        [SerializeField]
        private Transform transformTarget;
        public Transform TransformTarget { get { return transformTarget; } set { transformTarget = value; } }
        [SerializeField]
        private Vector3 vectorTarget;
        public Vector3 VectorTarget { get { return vectorTarget; } set { vectorTarget = value; } }
        [SerializeField, Header("Distance Properties")]
        private float minimumDistance = 1;
        public float MinimumDistance { get { return minimumDistance; } set { minimumDistance = value; } }
        [SerializeField]
        private float maximumDistance = 10;
        public float MaximumDistance { get { return maximumDistance; } set { maximumDistance = value; } }
        [SerializeField]
        private bool multiplyDistance;
        public bool MultiplyDistance { get { return multiplyDistance; } set { multiplyDistance = value; } }
        [SerializeField, Header("Scale Properties")]
        private float minimumDistanceScale = 1;

        public float MinimumDistanceScale { get { return minimumDistanceScale; } set { minimumDistanceScale = value; } }
        /// <summary>
        /// With the defaults the object shrinks from scale 1 to 0.1 as it moves from 1 to 10 units
        /// away.
        /// </summary>
        [SerializeField]
        private float maximumDistanceScale = 0.1f;

        public float MaximumDistanceScale { get { return maximumDistanceScale; } set { maximumDistanceScale = value; } }
        private void Update()
        {
            float distance = 0;
            switch (targetType)
            {
                case (TargetType.MainCamera):
                    distance = (transform.position - Camera.main.transform.position).magnitude;
                    break;
                case (TargetType.Transform):
                    // With no target Transform assigned the scale is left unchanged for this
                    // frame.
                    if (transformTarget == null)
                        return;
                    distance = (transform.position - transformTarget.position).magnitude;
                    break;
                case (TargetType.Vector):
                    distance = (transform.position - VectorTarget).magnitude;
                    break;
            }
            // Normalised distance, clamped so the scale stays at the end values outside the range;
            // with the defaults, distance 5.5 gives (5.5 - 1) / (10 - 1) = 0.5 and a scale of
            // 0.55.
            float distanceT = (distance - minimumDistance) / (maximumDistance - minimumDistance);
            distanceT = Mathf.Clamp01(distanceT);
            var maximumVectorScale = Vector3.one * maximumDistanceScale;
            var minimumVectorScale = Vector3.one * minimumDistanceScale;
            if (multiplyDistance)
            {
                // The blended scale is multiplied by the raw distance, so at 5.5 units the 0.55
                // scale becomes 3.025.
                transform.localScale = (Vector3.Lerp(minimumVectorScale, maximumVectorScale, distanceT)) * distance;
                return;
            }
            transform.localScale = Vector3.Lerp(minimumVectorScale, maximumVectorScale, distanceT);
        }

    }
}
