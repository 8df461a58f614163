// Stand-in for the Unity engine (UnityEngine.Time): the clock EngineHost.Frame advances.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static bool s_InFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        /// Scaled time of this frame; inside FixedUpdate the fixed step length, as in Unity.
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float time => s_Time;

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
