// Stand-in for the Unity engine (UnityEngine.Light): keeps colour, intensity and range; lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }
}
