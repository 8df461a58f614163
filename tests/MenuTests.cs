using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The main menu played through the example host: windows and Back, mode and level selection,
/// character selection, graphics options, and delete data / quit / zombie mode.
/// </summary>
public class MenuTests
{
    static readonly string[] ToMainMenu = { "wait 0.6", "click ContinueButton" };

    static string[] Lines(params string[][] parts)
    {
        return parts.SelectMany(part => part).ToArray();
    }

    static string[] Press(int player, string action)
    {
        return new[] { "press " + player + " " + action, "release " + player + " " + action };
    }

    static string[] Shown(string output)
    {
        return output.Split('\n').Select(line => line.Trim()).Where(line => line.StartsWith("window ")).ToArray();
    }

    static string NewPrefsFolder()
    {
        return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
    }

    [Fact]
    public void EachStateShowsItsWindowAndBackClicksTheActiveWindowsBackButton()
    {
        string output = Play.Run(Scenes.Menu, Lines(ToMainMenu,
            new[] { "click OptionsButton", "click GraphicsButton", "wait 0.6" },
            Press(1, "Back"), Press(2, "Back"), Press(1, "Back"), new[] { "wait 0.6" }));

        Assert.Equal(new[] { "window MessageBox", "window MainMenu", "window Options", "window Graphics", "window Options", "window MainMenu", "window MessageBox" }, Shown(output));
        Assert.Equal(new[] { "MessageBox" }, Object.FindObjectsOfType<UIWindow>().Where(w => w._state == UIWindow.State.Active).Select(w => w.name));

        // Back in the message box clicks nothing, not the hidden main menu's back button.
        int hiddenClicks = 0;
        Object.FindObjectsOfType<Button>().Single(b => b.name == "MainMenuBack").onClick.AddListener(() => hiddenClicks++);
        Rewired.ReInput.SetButton(0, "Back", true);
        EngineHost.Frame();
        Rewired.ReInput.SetButton(0, "Back", false);
        EngineHost.Frame();
        Assert.Equal(0, hiddenClicks);
        Assert.Equal(MainMenuManager.State.MessageBox, MainMenuManager.Instance._state);
    }

    [Fact]
    public void ModeSelectionShowsTheModesLevelsAndLoadsTheChosenLevel()
    {
        string output = Play.Run(Scenes.Menu, Lines(ToMainMenu,
            new[] { "click PlayButton", "click SurvivalButton", "wait 0.6" }));

        Assert.Contains("text LevelTitle: survival | coop", output);
        Assert.Equal(GameProfile.GameMode.Survival, GameManager.Instance._gameProfile.gameMode);
        CharacterSelection selection = CharacterSelection.Instance;
        Assert.True(selection.SurvivalContent.activeSelf && !selection.FreeForAllContent.activeSelf && !selection.TeamsContent.activeSelf);
        Assert.Equal(new[] { "LevelSurvival" }, MainMenuManager.Instance.buttonParent.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        // The window's finished event selects the first level button.
        Assert.Equal("LevelSurvival", EventSystem.current.currentSelectedGameObject.name);

        // One ready player is enough for survival; the warmup's end loads the chosen level.
        output = Play.Run(Scenes.Menu, Lines(ToMainMenu,
            new[] { "click PlayButton", "click SurvivalButton", "click LevelSurvival", "wait 0.6" },
            Press(1, "Select"), Press(1, "Select"), new[] { "wait 3.2" }));
        Assert.Contains("scene Survival", output);
    }

    [Fact]
    public void PlayersJoinChangeReadyAndBackUntilTheWarmupFillsTheSlots()
    {
        string output = Play.Run(Scenes.Menu, Lines(ToMainMenu,
            new[] { "click PlayButton", "click FreeForAllButton", "click LevelFreeForAll" },
            // Still playing in: ignored.
            Press(1, "Select"), new[] { "wait 0.6" },
            Press(1, "Select"), Press(2, "Select"),
            new[] { "axis 2 \"Move Horizontal\" 1", "axis 2 \"Move Horizontal\" 0", "axis 2 \"Move Horizontal\" -1", "axis 2 \"Move Horizontal\" 0",
                "axis 2 \"Move Horizontal\" -1", "axis 2 \"Move Horizontal\" 0" },
            // One ready player is not enough for free for all.
            Press(1, "Select"), new[] { "wait 3.2" },
            // Back un-readies, then leaves and frees the character; the window stays.
            Press(1, "Back"), Press(1, "Back"), Press(1, "Select"),
            Press(1, "Select"), Press(2, "Select"), new[] { "wait 2.5" },
            // Un-ready and ready again: the warmup counts its full three seconds anew.
            Press(1, "Back"), Press(1, "Select"), new[] { "wait 2.8" }));

        string selection = output.Substring(output.IndexOf("window CharacterSelection"));
        Assert.Equal(new[] { "character Player 1: Ember", "character Player 2: Tide", "character Player 2: Moss", "character Player 2: Tide",
            "character Player 2: Rose" },
            selection.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("character ")));
        Assert.Contains("text P1Status: Not Ready", selection.Substring(selection.IndexOf("text P1Status: Ready")));
        Assert.Equal(1, output.Split('\n').Count(l => l.StartsWith("window CharacterSelection")));
        Assert.DoesNotContain("scene FreeForAll", output);
        for (int i = 0; i < 20; i++)
            EngineHost.Frame();
        Assert.Equal("FreeForAll", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // Player 1 rejoined with the character it had freed; the warmup's end gave the two empty
        // slots their own free characters.
        GameProfile.PlayableCharacter[] characters = GameManager.Instance._gameProfile.playableCharacters;
        Assert.Equal(GameManager.Players.Player1, characters.Single(c => c.Charater.name == "Ember").PlayerID);
        GameProfile.PlayableCharacter[] held = characters.Where(c => c.PlayerID != GameManager.Players.None).ToArray();
        Assert.Equal(4, held.Select(c => c.PlayerID).Distinct().Count());
        Assert.Equal(4, held.Length);
    }

    [Fact]
    public void GraphicsOptionsAreSavedAppliedAndRestoredAfterARestart()
    {
        string prefs = NewPrefsFolder();
        string output = Play.Run(prefs, Scenes.Menu, Lines(ToMainMenu,
            new[] { "click OptionsButton", "click GraphicsButton", "wait 0.6", "click BloomToggle", "click ShadowsToggle", "click AntiAliasingTAA" }));
        Assert.Contains("text QualityText: Graphic Quality: Ultra | Resolution: 1920 x 1080 @ 60Hz | Anit Aliasing: 2 | Shadow Quality: VeryHigh", output);
        Assert.Contains("toggle BloomToggle: on", output);
        Assert.Contains("antialiasing TemporalAntialiasing", output);

        // A restart: the saved JSON is read back into the profile, the widgets and the effects.
        Play.Run(prefs, Scenes.Menu, "frame");
        MainMenuManager menu = MainMenuManager.Instance;
        Assert.True(menu.toggle_Bloom.isOn && menu.toggle_Shadows.isOn && !menu.toggle_MotionBlur.isOn);
        Assert.Equal(3, menu.toggle_AntiAliasing.value);
        Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, Camera.main.GetComponent<PostProcessLayer>().antialiasingMode);
        Assert.True(Object.FindObjectOfType<PostProcessVolume>().profile.GetSetting<Bloom>().enabled.value);
        Assert.Equal(ShadowQuality.All, QualitySettings.shadows);

        // Saved with only anti-aliasing off its default: the dropdown alone restores it.
        Play.Run(prefs, Scenes.Menu, Lines(ToMainMenu,
            new[] { "click OptionsButton", "click GraphicsButton", "wait 0.6", "click BloomToggle", "click ShadowsToggle" }));
        Play.Run(prefs, Scenes.Menu, "frame");
        Assert.False(MainMenuManager.Instance.toggle_Bloom.isOn);
        Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, Camera.main.GetComponent<PostProcessLayer>().antialiasingMode);

        // Broken saved JSON: the profile's values stand and are saved over it.
        GameProfile.SetPlayerPrefsProfile("{\"graphicSettings\":{\"Bloom\":tr");
        Play.Run(prefs, Scenes.Menu, "frame");
        menu = MainMenuManager.Instance;
        Assert.False(menu.toggle_Bloom.isOn);
        Assert.Equal(1, menu.toggle_AntiAliasing.value);
        Assert.False(GameProfile.DeserializeOptionSettings(GameProfile.GetPlayerPrefsProfile()).graphicSettings.Bloom);
    }

    [Fact]
    public void DeleteUserDataQuitAndZombieMode()
    {
        string prefs = NewPrefsFolder();
        EngineHost.PlayerPrefsFolder = prefs;
        PlayerPrefs.SetString("SomeKey", "kept until deleted");
        string output = Play.Run(prefs, Scenes.Menu, Lines(ToMainMenu,
            new[] { "click OptionsButton", "click GraphicsButton", "wait 0.6", "click BloomToggle", "click AntiAliasingSMAA" },
            new[] { "click OptionsButton", "click DataButton", "click DeleteDataButton", "wait 0.6", "click ContinueButton", "click QuitButton" }));
        Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("scene Menu")));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("SomeKey"));
        Assert.EndsWith("quit", output.TrimEnd());
        // The graphics options are back at their defaults, in the reloaded menu and after a restart.
        Assert.False(MainMenuManager.Instance.toggle_Bloom.isOn);
        Play.Run(prefs, Scenes.Menu, "frame");
        Assert.False(MainMenuManager.Instance.toggle_Bloom.isOn);
        Assert.Equal(1, MainMenuManager.Instance.toggle_AntiAliasing.value);

        // Zombie mode: a hit on the head breaks it but does not kill the player.
        output = Play.Run(Scenes.Menu, Lines(ToMainMenu,
            new[] { "click PlayButton", "click ZombieModeToggle", "load FreeForAll" }, Press(1, "Select"),
            new[] { "wait 0.5", "touch Player1/Head Spikes 30", "wait 0.2" }));
        Assert.True(GameManager.Instance._gameProfile.zombieMode);
        Assert.Contains("limb Player 1: Head off", output);
        Assert.DoesNotContain("death Player 1", output);

        // Back in the menu the toggle starts off, and so does zombie mode: the next match kills.
        output = Play.Run(Scenes.Menu, Lines(ToMainMenu,
            new[] { "click PlayButton", "click ZombieModeToggle", "load FreeForAll", "key Escape", "click MainMenuButton", "wait 0.6", "load FreeForAll" }, Press(1, "Select"),
            new[] { "wait 0.5", "touch Player1/Head Spikes 30", "wait 0.2" }));
        Assert.Contains("death Player 1", output);
    }
}
