// Example host: the parts every scene shares (cameras, the game manager, music, UI pieces), built as
// the scene files would hold them.
using System.Collections.Generic;
using Cinemachine;
using Cinemachine.PostFX;
using HighlightingSystem;
using RalnoVex;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Every piece is made through Build's Root, Child and Add. Roots therefore stay inactive until
/// Activate, and each component gets serialized defaults before its fields are set here.
/// </summary>
public static class SceneParts
{
    #region Scene roots

    public static Camera MainCamera(Vector3 position)
    {
        // Tagged MainCamera so that Camera.main returns it; the post-process layer and the
        // highlighting renderer share the camera's object.
        GameObject go = Root("Main Camera", position);
        go.tag = "MainCamera";
        Camera camera = Add<Camera>(go);
        Add<PostProcessLayer>(go);
        Add<HighlightingRenderer>(go);
        return camera;
    }

    public static void Environment()
    {
        // The volume uses Assets.PostProfile, the same profile PostFX gives to virtual cameras.
        Add<PostProcessVolume>(Root("Post Processing")).profile = Assets.PostProfile;
        Add<EventSystem>(Root("EventSystem"));
    }

    /// <summary>
    /// The game manager with its two timers: the warmup countdown starts play, the winner
    /// countdown (scaled time, so four real seconds at the winner's quarter speed) opens the menu.
    /// </summary>
    public static GameManager GameManager(float warmupTime = 5f, float winnerTime = 1f)
    {
        GameObject go = Root("GameManager");
        GameManager manager = Add<GameManager>(go);
        Add<GameManagerHelper>(go);
        // Both timers are children of the manager, built neither repeating nor running.
        Timer warmup = Timer(Child(go, "TimerWarmup"), warmupTime);
        Timer winner = Timer(Child(go, "TimerWinner"), winnerTime);
        // The warmup ends in SetGameStatePlaying, and the winner countdown ends in FinishGame.
        On(warmup.OnTimer, manager, "SetGameStatePlaying");
        On(winner.OnTimer, manager, "FinishGame");
        // Set reaches private fields on the type or its base types. A misspelt name throws
        // MissingFieldException while the scene is being built.
        Set(manager, "gameProfile", Assets.GameProfile);
        Set(manager, "audioMixerSound2D", Assets.MixerSound2D);
        Set(manager, "audioMixerSound3D", Assets.MixerSound3D);
        Set(manager, "audioMixerMusic", Assets.MixerMusic);
        Set(manager, "timerWarmup", warmup);
        Set(manager, "timerWinner", winner);
        return manager;
    }

    /// <summary>
    /// Three layers of one piece of music, faded by four timelines.
    /// </summary>
    public static MusicManager Music()
    {
        GameObject go = Root("Music");
        MusicManager music = Add<MusicManager>(go);
        // Three looping sources with no clip.
        music.mildAudioSource = Source(Child(go, "Mild"), true);
        music.mediumAudioSource = Source(Child(go, "Medium"), true);
        music.highAudioSource = Source(Child(go, "High"), true);
        // All four directors play the same Assets.MusicFade asset.
        music.noMusic = Director(Child(go, "NoMusic"), Assets.MusicFade);
        music.mild = Director(Child(go, "MildFade"), Assets.MusicFade);
        music.medium = Director(Child(go, "MediumFade"), Assets.MusicFade);
        music.high = Director(Child(go, "HighFade"), Assets.MusicFade);
        music.musicLibrary = Assets.MusicLibrary;
        return music;
    }

    #endregion

    #region Pieces

    /// <summary>
    /// Repeat and running both default to false.
    /// </summary>
    public static Timer Timer(GameObject go, float time, bool repeat = false, bool running = false)
    {
        Timer timer = Add<Timer>(go);
        timer.Time = time;
        timer.Repeat = repeat;
        if (running)
            timer._state = RalnoVex.Timer.State.On;
        return timer;
    }

    public static AudioSource Source(GameObject go, bool loop, AudioClip clip = null)
    {
        AudioSource source = Add<AudioSource>(go);
        // playOnAwake is off, so a source stays silent when Activate wakes it.
        source.playOnAwake = false;
        source.loop = loop;
        source.clip = clip;
        return source;
    }

    public static PlayableDirector Director(GameObject go, PlayableAsset asset)
    {
        PlayableDirector director = Add<PlayableDirector>(go);
        director.playableAsset = asset;
        return director;
    }

    /// <summary>
    /// Makes a child named name under parent. The listener is added only when target is not null,
    /// so without a target the method and argument are ignored.
    /// </summary>
    public static Button Button(GameObject parent, string name, Object target = null, string method = null, object argument = null)
    {
        Button button = Add<Button>(Child(parent, name));
        if (target != null)
            On(button.onClick, target, method, argument);
        return button;
    }

    public static TextMeshProUGUI Text(GameObject parent, string name, string text = "")
    {
        TextMeshProUGUI tmp = Add<TextMeshProUGUI>(Child(parent, name));
        tmp.text = text;
        return tmp;
    }

    /// <summary>
    /// Unlike Button, this adds its listener with no null check on target.
    /// </summary>
    public static Toggle Toggle(GameObject parent, string name, Object target, string setter)
    {
        Toggle toggle = Add<Toggle>(Child(parent, name));
        On(toggle.onValueChanged, target, setter);
        return toggle;
    }

    /// <summary>
    /// A window: its in and out timelines and its back button.
    /// </summary>
    public static UIWindow Window(GameObject parent, string name, bool activeOnStart, Object backTarget = null, string backMethod = null)
    {
        GameObject go = Child(parent, name);
        UIWindow window = Add<UIWindow>(go);
        window.activeOnStart = activeOnStart;
        // The In and Out child directors play the shared WindowIn and WindowOut assets, the same
        // for every window.
        window.activePlayableDirector = Director(Child(go, "In"), Assets.WindowIn);
        window.deactivePlayableDirector = Director(Child(go, "Out"), Assets.WindowOut);
        // The back button is named after the window plus Back, so Options gives OptionsBack. It
        // exists only when a back target is passed.
        if (backTarget != null)
            window.backButton = Button(go, name + "Back", backTarget, backMethod);
        return window;
    }

    public static CinemachineVirtualCamera VirtualCamera(GameObject parent, string name, int priority, Vector3 position)
    {
        // Child places the camera at position relative to parent.
        CinemachineVirtualCamera vcam = Add<CinemachineVirtualCamera>(Child(parent, name, position));
        vcam.Priority = priority;
        return vcam;
    }

    public static void PostFX(CinemachineVirtualCamera vcam)
    {
        // Adds post-processing to the virtual camera's own object, using the shared
        // Assets.PostProfile.
        Add<CinemachinePostProcessing>(vcam.gameObject).Profile = Assets.PostProfile;
    }

    #endregion
}
