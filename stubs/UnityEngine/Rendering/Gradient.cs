// Stand-in for the Unity engine (UnityEngine.Gradient): an empty holder; the scripts only pass gradients along to particle systems.
namespace UnityEngine
{
    public class Gradient
    {
    }
}
