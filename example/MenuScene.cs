// Example host: the main menu scene (build index 0): its windows, buttons and their persistent
// listeners, the character selection screen and the graphics options.
using RalnoVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;
using static SceneParts;

/// <summary>
/// Builds the main menu into inactive roots. Build is the single entry point, and Scenes registers
/// it under build index 0.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// The credits link in info2 opens this address; it is put on the TMURL below.
    /// </summary>
    public const string CreditsUrl = "https://example.org/credits";

    /// <summary>
    /// Roots switch on in the order they are made. The shared scene roots wake first, then the menu
    /// manager and the canvas, and the Physics root from Overlaps.AddToScene wakes last. Activate
    /// must stay the final call, because a field set after it would be missed by the Awake calls it
    /// triggers.
    /// </summary>
    public static void Build()
    {
        MainCamera(new Vector3(0f, 1f, -10f));
        Environment();
        // A warmup of 3 s and a winner countdown of 1 s, in place of the defaults of 5 and 1.
        GameManager(3f, 1f);
        Music();

        // The menu manager sits beside the canvas; every button targets it, so it is made first
        // and wired before anything wakes.
        GameObject managerObject = Root("MainMenuManager");
        MainMenuManager menu = Add<MainMenuManager>(managerObject);

        GameObject canvas = Root("Canvas");
        GameObject windows = Child(canvas, "Windows");
        // Every window is a child of this one transform, which the menu keeps.
        menu.windows = windows.transform;

        // The message box greets the player; Continue leads to the main menu.
        menu.messageBox = Window(windows, "MessageBox", true);
        Text(menu.messageBox.gameObject, "MessageText", "Welcome! Up to four controllers can play.");
        Button(menu.messageBox.gameObject, "ContinueButton", menu, "SetStateMain");

        // Going back from the main menu returns to the message box.
        menu.mainMenu = Window(windows, "MainMenu", false, menu, "SetStateMessageBox");
        menu.info1 = "Grab, shoot and score.";
        // The link id "credits" in this markup is the same string as the tmproID set below, so
        // change both together.
        menu.info2 = "<link=\"credits\">Credits</link>";
        // The two texts start empty; only the info strings above hold the copy.
        menu.tmInfo1 = Text(menu.mainMenu.gameObject, "Info1");
        menu.tmInfo2 = Text(menu.mainMenu.gameObject, "Info2");
        // Add reuses a TMURL that is already on the object, so this never adds a second one.
        TMURL link = Add<TMURL>(menu.tmInfo2.gameObject);
        link.m_TextMeshPro = menu.tmInfo2;
        link.tmproID = "credits";
        link.url = CreditsUrl;
        // Play leads to mode selection first; mode, level and characters are then chosen in that
        // order.
        Button(menu.mainMenu.gameObject, "PlayButton", menu, "SetModeSelection");
        Button(menu.mainMenu.gameObject, "OptionsButton", menu, "SetStateOptions");
        Button(menu.mainMenu.gameObject, "QuitButton", menu, "Quit");

        // This must come before BuildModeAndLevels, because it creates the CharacterSelection that
        // the mode buttons target. In the other order those buttons would get a null target.
        // Button would then wire no SetGameMode listener, and a click would only open the level
        // list.
        BuildCharacterSelection(menu, windows);
        BuildModeAndLevels(menu, windows);

        // Options goes back to the main menu. Graphics, Controls and Data each go back to Options.
        menu.options = Window(windows, "Options", false, menu, "SetStateMain");
        Button(menu.options.gameObject, "GraphicsButton", menu, "SetStateGraphics");
        Button(menu.options.gameObject, "ControlsButton", menu, "SetStateControls");
        Button(menu.options.gameObject, "DataButton", menu, "SetStateData");

        BuildGraphics(menu, windows);

        menu.controls = Window(windows, "Controls", false, menu, "SetStateOptions");
        Text(menu.controls.gameObject, "ControlsText", "Stick: move  Triggers: grab  Bumpers: use  Start: pause");

        menu.data = Window(windows, "Data", false, menu, "SetStateOptions");
        Button(menu.data.gameObject, "DeleteDataButton", menu, "DeleteUserData");

        // Adds the Physics root last, so its FixedUpdate follows those of every object made before
        // it.
        Overlaps.AddToScene();
        Activate();
    }

    /// <summary>
    /// The mode buttons store the mode on the game profile through CharacterSelection, then open
    /// the level list; each level button stores its build index and opens character selection.
    /// </summary>
    static void BuildModeAndLevels(MainMenuManager menu, GameObject windows)
    {
        // Set by BuildCharacterSelection; it is still null if that has not run yet.
        CharacterSelection selection = menu._characterSelection;

        menu.modeSelection = Window(windows, "ModeSelection", false, menu, "SetStateMain");
        // Each mode button carries two persistent listeners, added in this order: the
        // CharacterSelection setter for the mode, then SetLevelSelection on the menu.
        Button freeForAll = Button(menu.modeSelection.gameObject, "FreeForAllButton", selection, "SetGameMode_FreeForAll");
        On(freeForAll.onClick, menu, "SetLevelSelection");
        Button teams = Button(menu.modeSelection.gameObject, "TeamsButton", selection, "SetGameMode_Teams");
        On(teams.onClick, menu, "SetLevelSelection");
        Button survival = Button(menu.modeSelection.gameObject, "SurvivalButton", selection, "SetGameMode_Survival");
        On(survival.onClick, menu, "SetLevelSelection");
        // set_ZombieMode is the setter of the ZombieMode property, so the toggle's bool goes
        // straight into it.
        Toggle(menu.modeSelection.gameObject, "ZombieModeToggle", menu, "set_ZombieMode");

        menu.levelSelection = Window(windows, "LevelSelection", false, menu, "SetModeSelection");
        // LevelSelectionButtonSync is wired to the window's finishedActiveUnityEvent rather than
        // to a button.
        On(menu.levelSelection.finishedActiveUnityEvent, menu, "LevelSelectionButtonSync");
        menu.levelSelectTitle = Text(menu.levelSelection.gameObject, "LevelTitle");
        GameObject levels = Child(menu.levelSelection.gameObject, "Levels");
        // All three level buttons are children of this one transform. Each mode's array below
        // holds only the button for that mode's arena.
        menu.buttonParent = levels.transform;
        // Build indices come from Scenes: FreeForAll is 1, Teams 2 and Survival 3.
        menu.buttonsCaptureTheFlagFreeForAll = new[] { LevelButton(menu, levels, "LevelFreeForAll", Scenes.FreeForAll) };
        menu.buttonsCaptureTheFlagTeams = new[] { LevelButton(menu, levels, "LevelTeams", Scenes.Teams) };
        menu.buttonsSurvival = new[] { LevelButton(menu, levels, "LevelSurvival", Scenes.Survival) };
    }

    static Button LevelButton(MainMenuManager menu, GameObject levels, string name, int buildIndex)
    {
        // The build index is the fixed argument of set_LevelSelected; for LevelTeams that is 2.
        // SetCharacterSelection is added after it, so the level is stored before character
        // selection opens.
        Button button = Button(levels, name, menu, "set_LevelSelected", buildIndex);
        On(button.onClick, menu, "SetCharacterSelection");
        return button;
    }

    /// <summary>
    /// Four player slots, each with its avatar. Once everyone is ready the warmup timer fills the
    /// empty slots and loads the chosen level.
    /// </summary>
    static void BuildCharacterSelection(MainMenuManager menu, GameObject windows)
    {
        // Going back from character selection returns to the level list.
        menu.characterSelection = Window(windows, "CharacterSelection", false, menu, "SetLevelSelection");
        GameObject go = menu.characterSelection.gameObject;
        CharacterSelection selection = Add<CharacterSelection>(go);
        // Stored on the menu because BuildModeAndLevels reads it from there.
        menu._characterSelection = selection;
        selection.uiWindow = menu.characterSelection;

        // Exactly four slots, which the loop fills with i running from 0 to 3.
        selection.playerSelectionProfiles = new CharacterSelection.PlayerSelectionProfile[4];
        for (int i = 0; i < 4; i++)
        {
            CharacterSelection.PlayerSelectionProfile profile = new CharacterSelection.PlayerSelectionProfile();
            // Slot i gets the Players value numbered i and the i-th entry of
            // Assets.PlayerProfiles, so that list must hold at least four entries.
            profile.PlayerID = (GameManager.Players)i;
            profile.PlayerProfile = Assets.PlayerProfiles[i];
            // The avatars sit in a row 2 apart around x = 0, at -3, -1, 1 and 3. Their names count
            // from 1, so slot 0 is P1Avatar.
            GameObject avatarObject = Child(go, "P" + (i + 1) + "Avatar", new Vector3(-3f + 2f * i, 0f, 0f));
            PlayerAvatar avatar = Add<PlayerAvatar>(avatarObject);
            avatar.headRenderer = Assets.Mesh(Child(avatarObject, "Head"), "Head");
            avatar.bodyRenderer = Assets.Mesh(Child(avatarObject, "Body"), "Body");
            // Both hands use the same Hand mesh.
            avatar.leftHandRenderer = Assets.Mesh(Child(avatarObject, "LeftHand"), "Hand");
            avatar.rightHandRenderer = Assets.Mesh(Child(avatarObject, "RightHand"), "Hand");
            avatar.statusText = Text(avatarObject, "P" + (i + 1) + "Status");
            profile._playerAvatar = avatar;
            selection.playerSelectionProfiles[i] = profile;
        }

        // One content object per game mode, each holding its own description text.
        selection.FreeForAllContent = Child(go, "FreeForAllContent");
        selection.TeamsContent = Child(go, "TeamsContent");
        selection.SurvivalContent = Child(go, "SurvivalContent");
        Text(selection.FreeForAllContent, "FreeForAllInfo", "Free for all: bring the flag home three times.");
        Text(selection.TeamsContent, "TeamsInfo", "Teams: players 1 and 3 against players 2 and 4.");
        Text(selection.SurvivalContent, "SurvivalInfo", "Survival: hold out against the waves.");

        // A 3 s warmup, built neither repeating nor running.
        selection.warmupTimer = Timer(Child(go, "WarmupTimer"), 3f);
        // FillInActiveProfiles is added before LoadSelectedLevel, so the empty slots are filled
        // before the level loads.
        On(selection.warmupTimer.OnTimer, selection, "FillInActiveProfiles");
        On(selection.warmupTimer.OnTimer, menu, "LoadSelectedLevel");
    }

    /// <summary>
    /// The graphics options: one toggle per setting, bound to the menu's setters. The
    /// anti-aliasing dropdown is bound the same way; its four choices are buttons that set the
    /// dropdown's value, since the dropdown stand-in shows no list.
    /// </summary>
    static void BuildGraphics(MainMenuManager menu, GameObject windows)
    {
        // Going back from Graphics returns to Options.
        menu.graphics = Window(windows, "Graphics", false, menu, "SetStateOptions");
        GameObject go = menu.graphics.gameObject;
        // The anti-aliasing control is a TMP_Dropdown on its own child object.
        menu.toggle_AntiAliasing = Add<TMP_Dropdown>(Child(go, "AntiAliasingDropdown"));
        // Starts at the profile's default, as the toggles start at theirs.
        menu.toggle_AntiAliasing.value = new GameProfile.OptionSettings.GraphicSettings().AntiAliasing;
        // The starting value is set before this listener exists, so it does not pass through
        // set_Graphics_AntiAliasing.
        On(menu.toggle_AntiAliasing.onValueChanged, menu, "set_Graphics_AntiAliasing");
        // The order of this array fixes each mode's value. The button at index i passes i to
        // set_value, so None is 0, FXAA 1, SMAA 2 and TAA 3.
        string[] modes = { "AntiAliasingNone", "AntiAliasingFXAA", "AntiAliasingSMAA", "AntiAliasingTAA" };
        for (int i = 0; i < modes.Length; i++)
            Button(go, modes[i], menu.toggle_AntiAliasing, "set_value", i);
        // Each toggle is kept on the menu and wired to the property setter for its setting, which
        // receives the toggle's bool.
        menu.toggle_AmbientOcclusion = Toggle(go, "AmbientOcclusionToggle", menu, "set_Graphics_AmbientOcclusion");
        menu.toggle_Bloom = Toggle(go, "BloomToggle", menu, "set_Graphics_Bloom");
        menu.toggle_ColorGrading = Toggle(go, "ColorGradingToggle", menu, "set_Graphics_ColorGrading");
        menu.toggle_DepthofField = Toggle(go, "DepthOfFieldToggle", menu, "set_Graphics_DepthofField");
        menu.toggle_MotionBlur = Toggle(go, "MotionBlurToggle", menu, "set_Graphics_MotionBlur");
        menu.toggle_Reflections = Toggle(go, "ReflectionsToggle", menu, "set_Graphics_Reflections");
        menu.toggle_Shadows = Toggle(go, "ShadowsToggle", menu, "set_Graphics_Shadows");
        // QualityLevelText sits on the Graphics window itself, and its text field gets a new
        // QualityText child.
        Add<QualityLevelText>(go).qualityLevelText = Text(go, "QualityText");
    }
}
