// Stand-in for the Unity engine (UnityEngine.QualitySettings): the usual six presets, "Ultra" active; values are only kept.
namespace UnityEngine
{
    public enum ShadowQuality { Disable, HardOnly, All }

    public enum ShadowResolution { Low, Medium, High, VeryHigh }

    public static class QualitySettings
    {
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int antiAliasing { get; set; } = 2;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.VeryHigh;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

        public static int GetQualityLevel()
        {
            return 5;
        }
    }
}
