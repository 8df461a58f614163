using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Cinemachine;
using HighlightingSystem;
using RalnoVex;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Music, sound effects, gameplay cameras, the capture camera and screenshots.
/// </summary>
public class SoundCameraTests
{
    static readonly string[] TwoPlayersPlaying = { "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select", "wait 6" };

    static void Frames(float seconds)
    {
        for (int i = 0; i < (int)System.Math.Round(seconds / 0.02f); i++)
            EngineHost.Frame();
    }

    static void InOrder(string output, params string[] lines)
    {
        int at = 0;
        foreach (string line in lines)
        {
            at = output.IndexOf(line + Environment.NewLine, at, StringComparison.Ordinal);
            Assert.True(at >= 0, line + " missing or out of order in:\n" + output);
        }
    }

    [Fact]
    public void MusicFollowsTheMatchStateAndStartsANewSetWhenTheHighStemEnds()
    {
        string output = Play.Run(Scenes.FreeForAll, TwoPlayersPlaying);
        InOrder(output, "state Idle", "music Mild", "track Track1High", "state Warmup", "music Medium", "state Playing", "music High");

        // The stems run in step from the set-up in Idle; each state carries the position over.
        MusicManager music = MusicManager.Instance;
        Assert.True(music.highAudioSource.time > 5f);
        Assert.Equal(music.mildAudioSource.time, music.highAudioSource.time, 3);
        Assert.False(music.highAudioSource.loop);

        // The high stem reaches its end in High: a new set starts, all stems from the start.
        music.highAudioSource.time = music.highAudioSource.clip.length - 0.05f;
        Frames(0.2f);
        Assert.True(music.highAudioSource.isPlaying);
        Assert.InRange(music.highAudioSource.time, 0.01f, 0.2f);
        Assert.Equal(music.mildAudioSource.time, music.highAudioSource.time, 3);

        // A set with no high stem plays on in High instead of starting over every frame.
        Play.RunWith(() => Array.ForEach(Assets.MusicLibrary.GroupTracks, set => set.HighTrack = null), Scenes.FreeForAll, TwoPlayersPlaying);
        Assert.True(MusicManager.Instance.mildAudioSource.time > 5f);
    }

    [Fact]
    public void SoundsPlayFromThePoolAndTheSpeakerGlowsWithItsJingle()
    {
        // The speaker's jingle plays from the start; when it ends its finished event clicks.
        string output = Play.Run(Scenes.FreeForAll, "wait 11");
        Assert.Contains("sound Switch", output);
        GameObject speaker = Build.Find("Speaker");
        Light light = speaker.GetComponent<LightAudioSource>().audioLight;
        Material screen = speaker.GetComponent<EmissionAudioSource>().audioRenderer.material;
        Assert.Equal(Color.cyan, light.color);
        Assert.Equal(Color.cyan, screen.GetColor("_EmissionColor"));

        // The click was a 3D library sound on a pooled object, back in the pool once it ended.
        SpawnableSoundConfig click = Build.Find("SpeakerClick").GetComponent<SpawnableSoundConfig>();
        AudioSource clicked = click.LastSpawned.GetComponent<AudioSource>();
        Assert.Equal(1f, clicked.spatialBlend);
        Assert.Same(Assets.Group3D, clicked.outputAudioMixerGroup);
        Transform pool = AssetSoundManager.Instance.AssetsHolder;
        Assert.Equal(24, pool.childCount);
        Assert.DoesNotContain(pool.GetComponentsInChildren<SpawnableSound>(true), s => s.gameObject.activeSelf);

        // More than MaxSounds at once: the oldest playing one is reused.
        click.SimplySpawn();
        Transform first = click.LastSpawned;
        for (int i = 0; i < 24; i++)
            click.SimplySpawn();
        Assert.Same(first, click.LastSpawned);
        Assert.Equal(24, pool.GetComponentsInChildren<SpawnableSound>(true).Count(s => s.gameObject.activeSelf));

        // Played again, the light and the screen follow the clip's loudness.
        speaker.GetComponent<AudioEventTrigger>().PlaySound();
        Frames(0.5f);
        Assert.InRange(light.color.g, 0.4f, 0.99f);
        Assert.InRange(screen.GetColor("_EmissionColor").g, 0.4f, 0.99f);

        // A looping config plays again after its delay: the survival wind, a 2D sound.
        output = Play.Run(Scenes.Survival, "wait 6.5");
        Assert.Equal(2, Regex.Matches(output, "sound Wind").Count);
        AudioSource wind = Build.Find("Wind").GetComponent<SpawnableSoundConfig>().LastSpawned.GetComponent<AudioSource>();
        Assert.True(wind.isPlaying);
        Assert.Equal(0f, wind.spatialBlend);
        Assert.Same(Assets.Group2D, wind.outputAudioMixerGroup);

        // An empty slot before the library in the manager's list hides none of its sounds, and its
        // index points at it.
        output = Play.RunWith(() => Assets.SoundLibraries.Insert(0, null), Scenes.FreeForAll, "wait 11");
        Assert.Contains("sound Switch", output);
        AssetSoundManager sounds = AssetSoundManager.Instance;
        Assert.Same(sounds.FindLibrary(Assets.LibSounds), sounds.FindLibrary(sounds.FindLibraryIndex(Assets.LibSounds)));

        // Drawn at random from a list, a sound set to be parented is parented too.
        click = Build.Find("SpeakerClick").GetComponent<SpawnableSoundConfig>();
        click._spawnType = SpawnableSoundConfig.SpawnType.RandomAssetFromList;
        click.AssetNames = new List<string> { "Switch" };
        click.Parent = true;
        click.SimplySpawn();
        Assert.Same(click.transform, click.LastSpawned.parent);
    }

    [Fact]
    public void GameplayCameraFramesWhatSpawnsAndAVolumeTakesItWhileSomethingIsInIt()
    {
        string output = Play.Run(Scenes.FreeForAll, "press 1 Select", "release 1 Select", "wait 1",
            "enter Player1/Body SlowMotionZone", "exit Player1/Body SlowMotionZone", "touch Player1/Head Spikes 40");
        InOrder(output, "camera CM Default", "spawn Player 1", "camera CM Gameplay", "timescale 0.5", "camera CM Volume",
            "timescale 1", "camera CM Gameplay", "death Player 1", "camera CM Default");
        // The dead player fades out of the group, then leaves it.
        CinemachineTargetGroup group = CMGameplayManager.Instance.gameplayTargetGroup;
        Assert.InRange(Assert.Single(group.m_Targets).weight, 0.9f, 0.999f);
        Frames(4.1f);
        Assert.DoesNotContain(group.m_Targets, t => t.target.name == "Player1(Clone)");

        // A despawned target leaves a ghost where it was, which fades out and goes.
        Play.Run(Scenes.FreeForAll, TwoPlayersPlaying.Concat(new[] { "wait 1", "enter GoalResource ScoreArea1" }).ToArray());
        group = CMGameplayManager.Instance.gameplayTargetGroup;
        Assert.Equal(new[] { "Player1(Clone)", "Player2(Clone)", "TargetGhost(Clone)" }, group.m_Targets.Select(t => t.target.name));
        Assert.Equal(1f, group.m_Targets[0].weight);
        Frames(4.1f);
        Assert.DoesNotContain(group.m_Targets, t => t.target == null || t.target.name == "TargetGhost(Clone)");
        Assert.DoesNotContain(Object.FindObjectsOfType<CMGroupTargetTranslation>(), t => t.name == "TargetGhost(Clone)");

        // Back before it has faded out, the player fades in again and stays in the group.
        Play.Run(Scenes.FreeForAll, "press 1 Select", "release 1 Select", "wait 1", "touch Player1/Head Spikes 40",
            "wait 3.2", "press 1 Select", "release 1 Select", "wait 5.2");
        Assert.Equal(1f, Assert.Single(CMGameplayManager.Instance.gameplayTargetGroup.m_Targets).weight);

        // A player destroyed inside the volume counts as leaving it.
        Play.Run(Scenes.FreeForAll, "press 1 Select", "release 1 Select", "wait 1", "enter Player1/Body SlowMotionZone");
        CMVolumeFocus volume = Object.FindObjectOfType<CMVolumeFocus>();
        Object.Destroy(Object.FindObjectOfType<Player>().gameObject);
        Frames(0.1f);
        Assert.Equal((0, 1f), (volume.volumeCamera.Priority, Time.timeScale));
    }

    [Fact]
    public void CaptureCameraFliesFreezesTimeTakesScreenshotsAndHidesTheLazers()
    {
        string before = Directory.GetCurrentDirectory();
        string folder = Path.Combine(Path.GetTempPath(), "shots-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string output;
        try
        {
            Directory.SetCurrentDirectory(folder);
            output = Play.Run(Scenes.FreeForAll, "press 1 Select", "release 1 Select", "wait 1",
                "key F9", "key Alpha3", "key Alpha1",
                // Fly left six metres and down two, zoom out a little, look at what the ray touches.
                "axis 1 \"Move Horizontal\" -1", "wait 0.58", "axis 1 \"Move Horizontal\" 0",
                "press 1 Back", "wait 0.18", "release 1 Back",
                "press 1 \"Hand 1\"", "wait 0.18", "release 1 \"Hand 1\"", "key F11",
                // Locked, the controller no longer moves it.
                "key F10", "axis 1 \"Move Vertical\" 1", "wait 0.2", "axis 1 \"Move Vertical\" 0",
                "key F12", "key F12", "key Home", "key F9", "key Home",
                "mousemove 1 0", "wait 3.1", "mousemove 0 1");
        }
        finally
        {
            Directory.SetCurrentDirectory(before);
        }
        InOrder(output, "camera CM Gameplay", "timescale 0", "capture on", "lazer Lazer: hidden", "camera CM Capture",
            "timescale 0.25", "timescale 0", "timescale 1", "capture off", "camera CM Gameplay", "lazer Lazer: shown",
            "cursor hidden", "cursor shown");
        Assert.Equal(new[] { "screenshot 0.png", "screenshot 1.png" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
        Directory.Delete(folder, true);

        CaptureCameraManager capture = CaptureCameraManager.Instance;
        Assert.Equal(-6f, capture.transform.position.x, 0);
        Assert.Equal(0f, capture.transform.position.y, 0);
        Assert.Equal(-14f, capture.transform.position.z, 1);
        Assert.InRange(capture.virtualCamera.m_Lens.FieldOfView, 40.5f, 41.5f);
        // F11 looked at what the ray touched then: the spawn shield around player 1.
        Assert.Equal("PlayerShield(Clone)", capture.virtualCamera.LookAt.name);
        Assert.True(Camera.main.GetComponent<HighlightingRenderer>().enabled);

        // A rig that starts in free look, as it does by default, on a body gives the body back
        // movable when free look ends.
        GameObject rig = new GameObject("Rig");
        rig.SetActive(false);
        Rigidbody body = rig.AddComponent<Rigidbody>();
        capture = rig.AddComponent<CaptureCameraManager>();
        capture.virtualCamera = rig.AddComponent<CinemachineVirtualCamera>();
        capture.focus = new GameObject("RigFocus").transform;
        capture.focusObject = new GameObject("RigMarker");
        rig.SetActive(true);
        Frames(0.04f);
        capture.enabled = false;
        Assert.False(body.isKinematic);
    }
}
