// Stand-in for the Unity engine (UnityEngine.Playables.PlayableDirector): time runs with the game clock while playing and holds at the asset's duration.
using System;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        [SerializeField] private PlayableAsset m_PlayableAsset;

        [NonSerialized] private bool playing;
        [NonSerialized] private double playTime;

        public PlayableAsset playableAsset { get => m_PlayableAsset; set => m_PlayableAsset = value; }
        public double duration => m_PlayableAsset != null ? m_PlayableAsset.duration : 0.0;
        public double time { get => playTime; set => playTime = value; }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            playTime = 0.0;
        }

        internal override void EngineUpdate()
        {
            if (playing)
                playTime = Math.Min(playTime + Time.deltaTime, duration);
        }
    }
}
