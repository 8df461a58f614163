// Stand-in for the Unity engine (UnityEngine.Screen, Resolution): a fixed 1920 x 1080 display at 60 Hz.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
    }
}
