// Stand-in for the Unity engine (UnityEngine.Playables.PlayableAsset): a timeline asset reduced to its duration, which the host sets.
namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject
    {
        [SerializeField] private double m_Duration;

        public double duration { get => m_Duration; set => m_Duration = value; }
    }
}
