/*
 * A component that only stores one serializable settings object: an AnimationCurve, linear from
 * (0,0) to (1,1) by default, together with minimum and maximum time and value bounds that default
 * to 0 and 1.
 */
using UnityEngine;

namespace RalnoVex
{
    public class CustomAnimationCurve : MonoBehaviour
    {
        [SerializeField]
        private CustomAnimationCurveObject customAnimationCurve;

        public CustomAnimationCurveObject _customAnimationCurve { get => customAnimationCurve; set => customAnimationCurve = value; }

        /// <summary>
        /// Nested and serializable, so Unity shows it as one foldout in the inspector. The curve
        /// and the four bounds are stored independently, and nothing here checks that a minimum
        /// stays below its maximum.
        /// </summary>
        [System.Serializable]
        public class CustomAnimationCurveObject
        {
            [SerializeField]
            private AnimationCurve animationCurve = AnimationCurve.Linear(0, 0, 1, 1);

            public AnimationCurve _animationCurve { get => animationCurve; set => animationCurve = value; }

            [SerializeField]
            private float minTime = 0f;
            public float MinTime { get => minTime; set => minTime = value; }
            [SerializeField]

            private float maxTime = 1f;
            public float MaxTime { get => maxTime; set => maxTime = value; }

            [SerializeField]
            private float minValue = 0f;
            public float MinValue { get => minValue; set => minValue = value; }

            [SerializeField]
            private float maxValue = 1f;
            public float MaxValue { get => maxValue; set => maxValue = value; }
        }
    }
}
