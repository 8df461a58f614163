/*
 * A singleton that plays one music set as three synced layers (mild, medium, high) on separate
 * AudioSources and picks an intensity by playing one of four PlayableDirectors while stopping the
 * rest. Writing MusicState runs SyncState, and the SetState_ methods also line up playback
 * positions so a higher layer continues where the lower one was. SetupGroupTrack loads a set from
 * the library into all three sources and restarts them together. Update calls it again when the
 * non-looping high layer finishes.
 */
using UnityEngine;
using UnityEngine.Playables;


public class MusicManager : MonoBehaviour
{
    public enum State
    {
        NoMusic,
        Mild,
        Medium,
        High
    }

    /// <summary>
    /// Awake overwrites this, so the last instance to wake is the one returned.
    /// </summary>
    protected static MusicManager instance;
    public static MusicManager Instance { get { return instance; } }

    [ReadOnly]
    [SerializeField] private State musicState;
    public State MusicState
    {
        get { return musicState; }
        set
        {
            // Runs SyncState even when the value is unchanged, which replays the chosen director.
            musicState = value;
            SyncState();
        }
    }

    [Header("AudioSources")]
    public AudioSource mildAudioSource;
    public AudioSource mediumAudioSource;
    public AudioSource highAudioSource;

    [Header("PlayableDirectors")]
    public PlayableDirector noMusic;
    public PlayableDirector mild;
    public PlayableDirector medium;
    public PlayableDirector high;

    [Header("Library")]
    public int index = -1;
    public MusicLibrary musicLibrary;

    private void Awake()
    {
        instance = this;
    }


    private void Update()
    {
        // Only the high layer is watched, and only in High, so lower states never change the set;
        // a set with no high clip has no end to watch.
        if (MusicState == State.High)
        {
            if (!highAudioSource.isPlaying && highAudioSource.clip != null)
            {
                SetupGroupTrack();
            }
        }
    }

    private void SyncState()
    {
        switch (MusicState)
        {
            case State.NoMusic:
                noMusic.Play();
                mild.Stop();
                medium.Stop();
                high.Stop();
                break;
            case State.Mild:
                noMusic.Stop();
                mild.Play();
                medium.Stop();
                high.Stop();
                break;
            case State.Medium:
                noMusic.Stop();
                mild.Stop();
                medium.Play();
                high.Stop();
                break;
            case State.High:
                noMusic.Stop();
                mild.Stop();
                medium.Stop();
                high.Play();
                break;
        }
    }

    public void SetupGroupTrack()
    {
        MusicLibrary.GroupTrack track = null;
        if (index == -1)
        {
            // The integer Random.Range excludes its maximum, so every set can be chosen; an empty
            // array throws here.
            track = musicLibrary.GroupTracks[Random.Range(0, musicLibrary.GroupTracks.Length)];
        }
        else
        {
            track = musicLibrary.GroupTracks[index];
        }

        // All three are stopped before the clips are swapped and then started together, so the
        // layers begin aligned at zero.
        mildAudioSource.Stop();
        mediumAudioSource.Stop();
        highAudioSource.Stop();

        mildAudioSource.clip = track.MildTrack;
        mediumAudioSource.clip = track.MediumTrack;
        highAudioSource.clip = track.HighTrack;

        mildAudioSource.Play();
        mediumAudioSource.Play();
        highAudioSource.Play();
    }

    public void SetState_NoMusic()
    {
        MusicState = State.NoMusic;
    }

    public void SetState_Mild()
    {
        MusicState = State.Mild;
        // Entering Mild rewinds every layer to the start.
        mildAudioSource.time = 0;
        mediumAudioSource.time = 0;
        highAudioSource.time = 0;
    }

    public void SetState_Medium()
    {
        MusicState = State.Medium;
        // Medium picks up at the mild layer's position, for example 42.5 s.
        mediumAudioSource.time = mildAudioSource.time;
    }

    public void SetState_High()
    {
        MusicState = State.High;
        highAudioSource.time = mediumAudioSource.time;
        // With looping off, the high layer ends, which lets Update load the next set.
        highAudioSource.loop = false;
    }
}
