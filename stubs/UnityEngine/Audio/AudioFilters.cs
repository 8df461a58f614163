// Stand-in for the Unity engine (AudioListener, AudioReverbFilter, AudioLowPassFilter): plain holders; only enabled is read.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }

    public class AudioReverbFilter : Behaviour
    {
    }

    public class AudioLowPassFilter : Behaviour
    {
    }
}
