// Stand-in for the Unity engine (UnityEngine.AnimationCurve): an inspector value the scripts only hold; they only build the default linear one.
namespace UnityEngine
{
    public class AnimationCurve
    {
        /// <summary>
        /// A straight line from (timeStart, valueStart) to (timeEnd, valueEnd); nothing reads its points, so none are kept.
        /// </summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve();
        }
    }
}
