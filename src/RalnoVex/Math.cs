using UnityEngine;

namespace RalnoVex
{
    public static class Math
    {
        /// <summary>
        /// Where value lies between min and max, clamped to 0..1: for example 5 between 0 and 10
        /// gives 0.5.
        /// </summary>
        public static float ClampScale(float min, float max, float value)
        {
            return Mathf.Clamp((value - min) / (max - min), 0f, 1f);
        }
    }
}
