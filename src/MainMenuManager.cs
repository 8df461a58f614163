/*
 * Runs the main menu as a state machine in which exactly one UIWindow is shown for the current
 * State. Changes of state go through the _state property, which calls SyncState to show that
 * window, hide the rest and record it as the window that receives back presses. UI events call the
 * public Set* methods and scene loaders. Each graphics property writes its value into
 * GameManager's profile, saves the JSON settings and applies them. Awake opens the message box,
 * Start loads the settings and fills the controls from them, and Update polls four Rewired players
 * for the back button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using RalnoVex;
using Newtonsoft.Json;
using Rewired;

public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null before this menu wakes, and a later MainMenuManager replaces it.
    /// </summary>
    protected static MainMenuManager instance;

    /// <summary>
    /// Each value maps to one window in SyncState; a value with no case there leaves every window
    /// as it was.
    /// </summary>
    public enum State
    {
        Main,
        ModeSelection,
        LevelSelection,
        CharacterSelection,
        Options,
        Graphics,
        Controls,
        Data,
        /// <summary>
        /// Kept far from the other values so new screens can be appended without shifting it;
        /// SyncState clears activeUIWindow for it.
        /// </summary>
        MessageBox = 999
    }

    /// <summary>
    /// Change this only through _state; assigning the field directly skips SyncState, so the
    /// visible window and activeUIWindow would no longer match it.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    private State state;

    public Transform windows;

    [Header("Main Menu")]
    public UIWindow messageBox;
    [Header("Main Menu")]
    public UIWindow mainMenu;
    [TextArea]
    public string info1 = "...";
    [TextArea]
    public string info2 = "...";
    public TextMeshProUGUI tmInfo1;
    public TextMeshProUGUI tmInfo2;

    [Header("Mode Selection")]
    public UIWindow modeSelection;

    [Header("Level Selection")]
    public UIWindow levelSelection;
    public TextMeshProUGUI levelSelectTitle;
    public Transform buttonParent;
    /// <summary>
    /// SetLevelSelection shows only the array for the current game mode, and
    /// LevelSelectionButtonSync selects element 0, so each array must hold at least one button.
    /// </summary>
    public Button[] buttonsCaptureTheFlagFreeForAll;
    public Button[] buttonsCaptureTheFlagTeams;
    public Button[] buttonsSurvival;
    /// <summary>
    /// Written through ZombieMode, which also copies it into the game profile.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    private bool zombieMode;
    /// <summary>
    /// A scene build index that LoadSelectedLevel loads; it stays 0 until something sets it.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    private int levelSelected;

    [Header("Character Selection")]
    public UIWindow characterSelection;
    /// <summary>
    /// Update reads playerSelectionProfiles 0 to 3 from this in order until one matches the Rewired
    /// id that pressed back.
    /// </summary>
    public CharacterSelection _characterSelection;

    [Header("Options")]
    public UIWindow options;

    [Header("Graphics")]
    public UIWindow graphics;
    /// <summary>
    /// Each graphics field caches the value last set through its property. For anti-aliasing the
    /// int is also the dropdown option index, because SyncMenuDefaultUIValues writes the profile's
    /// value straight into toggle_AntiAliasing.value.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    private int graphics_antiAliasing;
    public TMP_Dropdown toggle_AntiAliasing;
    [SerializeField]
    [ReadOnly]
    private bool graphics_AmbientOcclusion;
    public Toggle toggle_AmbientOcclusion;
    [SerializeField]
    [ReadOnly]
    private bool graphics_Bloom;
    public Toggle toggle_Bloom;
    [SerializeField]
    [ReadOnly]
    private bool graphics_ColorGrading;
    public Toggle toggle_ColorGrading;
    [SerializeField]
    [ReadOnly]
    private bool graphics_DepthofField;
    public Toggle toggle_DepthofField;
    [SerializeField]
    [ReadOnly]
    private bool graphics_MotionBlur;
    public Toggle toggle_MotionBlur;
    [SerializeField]
    [ReadOnly]
    private bool graphics_Reflections;
    public Toggle toggle_Reflections;
    [SerializeField]
    [ReadOnly]
    private bool graphics_Shadows;
    public Toggle toggle_Shadows;

    [Header("Controls")]
    public UIWindow controls;

    [Header("Data")]
    public UIWindow data;

    /// <summary>
    /// Empty until Start adds Rewired players 0 to 3; Update loops over whatever it holds.
    /// </summary>
    List<Rewired.Player> mainRewiredPlayers;

    /// <summary>
    /// The window whose back button Update triggers. It is null in the MessageBox state and after
    /// CloseAllWindows, so back presses then do nothing.
    /// </summary>
    UIWindow activeUIWindow;

    #region Getter/Setters

    public static MainMenuManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// The setter stores the value first and then calls SyncState, which switches on the field, so
    /// the two steps cannot be swapped.
    /// </summary>
    public State _state
    {
        set
        {
            state = value;
            SyncState();
        }
        get
        {
            return state;
        }
    }

    /// <summary>
    /// Mirrors the value into the game profile so the choice reaches code that reads the profile
    /// rather than this menu.
    /// </summary>
    public bool ZombieMode
    {
        set
        {
            zombieMode = value;
            GameManager.Instance._gameProfile.zombieMode = zombieMode;
        }
        get
        {
            return zombieMode;
        }
    }

    public int LevelSelected
    {
        set
        {
            levelSelected = value;
        }
        get
        {
            return levelSelected;
        }
    }

    /// <summary>
    /// All eight graphics setters follow the same order: cache, write into the profile, save the
    /// JSON settings, then call SyncGraphicSettings. The value is stored before it is applied, and
    /// every single change writes the settings file.
    /// </summary>
    public int Graphics_AntiAliasing
    {
        set
        {
            graphics_antiAliasing = value;
            GameManager.Instance._gameProfile.optionSettings.graphicSettings.AntiAliasing = graphics_antiAliasing;
            GameManager.Instance._gameProfile.SaveJsonSettings();
            GameManager.Instance.SyncGraphicSettings();
        }
        get
        {
            return graphics_antiAliasing;
        }
    }

    public bool Graphics_AmbientOcclusion
    {
        set
        {
            graphics_AmbientOcclusion = value;
            GameManager.Instance._gameProfile.optionSettings.graphicSettings.AmbientOcclusion = graphics_AmbientOcclusion;
            GameManager.Instance._gameProfile.SaveJsonSettings();
            GameManager.Instance.SyncGraphicSettings();
        }
        get
        {
            return graphics_AmbientOcclusion;
        }
    }

    public bool Graphics_Bloom
    {
        set
        {
            graphics_Bloom = value;
            GameManager.Instance._gameProfile.optionSettings.graphicSettings.Bloom = graphics_Bloom;
            GameManager.Instance._gameProfile.SaveJsonSettings();
            GameManager.Instance.SyncGraphicSettings();
        }
        get
        {
            return graphics_Bloom;
        }
    }

    public bool Graphics_ColorGrading
    {
        set
        {
            graphics_ColorGrading = value;
            GameManager.Instance._gameProfile.optionSettings.graphicSettings.ColorGrading = graphics_ColorGrading;
            GameManager.Instance._gameProfile.SaveJsonSettings();
            GameManager.Instance.SyncGraphicSettings();
        }
        get
        {
            return graphics_ColorGrading;
        }
    }

    public bool Graphics_DepthofField
    {
        set
        {
            graphics_DepthofField = value;
            GameManager.Instance._gameProfile.optionSettings.graphicSettings.DepthOfField = graphics_DepthofField;
            GameManager.Instance._gameProfile.SaveJsonSettings();
            GameManager.Instance.SyncGraphicSettings();
        }
        get
        {
            return graphics_DepthofField;
        }
    }

    public bool Graphics_MotionBlur
    {
        set
        {
            graphics_MotionBlur = value;
            GameManager.Instance._gameProfile.optionSettings.graphicSettings.MotionBlur = graphics_MotionBlur;
            GameManager.Instance._gameProfile.SaveJsonSettings();
            GameManager.Instance.SyncGraphicSettings();
        }
        get
        {
            return graphics_MotionBlur;
        }
    }

    public bool Graphics_Reflections
    {
        set
        {
            graphics_Reflections = value;
            GameManager.Instance._gameProfile.optionSettings.graphicSettings.Reflections = graphics_Reflections;
            GameManager.Instance._gameProfile.SaveJsonSettings();
            GameManager.Instance.SyncGraphicSettings();
        }
        get
        {
            return graphics_Reflections;
        }
    }

    public bool Graphics_Shadows
    {
        set
        {
            graphics_Shadows = value;
            GameManager.Instance._gameProfile.optionSettings.graphicSettings.Shadows = graphics_Shadows;
            GameManager.Instance._gameProfile.SaveJsonSettings();
            GameManager.Instance.SyncGraphicSettings();
        }
        get
        {
            return graphics_Shadows;
        }
    }

    #endregion

    /// <summary>
    /// Going straight to the MessageBox state runs SyncState, so every window reference must
    /// already be assigned in the inspector when Awake runs. It leaves activeUIWindow null.
    /// </summary>
    private void Awake()
    {
        instance = this;

        _state = State.MessageBox;

        mainRewiredPlayers = new List<Rewired.Player>();
    }

    /// <summary>
    /// InitializeJsonSettings must run before SyncMenuDefaultUIValues reads optionSettings, or the
    /// controls would show values that have not been loaded yet.
    /// </summary>
    void Start()
    {
        GameManager.Instance._gameProfile.InitializeJsonSettings();
        // The profile outlives the menu; it takes the toggle's state, which starts off.
        ZombieMode = zombieMode;

        // Players are fetched by index 0 to 3, which needs Rewired's ReInput to be ready by the
        // time Start runs.
        mainRewiredPlayers.Add(ReInput.players.GetPlayer(0));
        mainRewiredPlayers.Add(ReInput.players.GetPlayer(1));
        mainRewiredPlayers.Add(ReInput.players.GetPlayer(2));
        mainRewiredPlayers.Add(ReInput.players.GetPlayer(3));

        // Gives "version " plus the profile's version string, a line break, then info1.
        tmInfo1.text = $"version {GameManager.Instance._gameProfile.GetVersion()}\n{info1}";
        tmInfo2.text = info2;

        SyncMenuDefaultUIValues();
    }

    /// <summary>
    /// Copies the stored settings into the controls. Setting isOn or a dropdown value raises that
    /// control's change event when the value differs, so any listeners attached to them run here as
    /// well.
    /// </summary>
    private void SyncMenuDefaultUIValues()
    {
        toggle_AntiAliasing.value = GameManager.Instance._gameProfile.optionSettings.graphicSettings.AntiAliasing;
        toggle_AmbientOcclusion.isOn = GameManager.Instance._gameProfile.optionSettings.graphicSettings.AmbientOcclusion;
        toggle_Bloom.isOn = GameManager.Instance._gameProfile.optionSettings.graphicSettings.Bloom;
        toggle_ColorGrading.isOn = GameManager.Instance._gameProfile.optionSettings.graphicSettings.ColorGrading;
        toggle_DepthofField.isOn = GameManager.Instance._gameProfile.optionSettings.graphicSettings.DepthOfField;
        toggle_MotionBlur.isOn = GameManager.Instance._gameProfile.optionSettings.graphicSettings.MotionBlur;
        toggle_Reflections.isOn = GameManager.Instance._gameProfile.optionSettings.graphicSettings.Reflections;
        toggle_Shadows.isOn = GameManager.Instance._gameProfile.optionSettings.graphicSettings.Shadows;
    }

    /// <summary>
    /// Reacts to the back button released by any of the four menu players. The first player found
    /// in list order decides which player counts as the presser.
    /// </summary>
    void Update()
    {
        bool checkBackPressed = false;
        int rewiredId = -1;
        for (int i = 0; i < mainRewiredPlayers.Count; i++)
        {
            if (mainRewiredPlayers[i].GetButtonUp(Player.buttonBack))
            {
                checkBackPressed = true;
                rewiredId = mainRewiredPlayers[i].id;
                break;
            }
        }

        if(checkBackPressed)
        {
            // Nothing happens without an active window or when that window has no back button, as
            // in the MessageBox state.
            if(activeUIWindow != null && activeUIWindow.backButton != null)
            {
                // While character selection is open, a back press from a player whose selection
                // profile is active is consumed here and does not leave the window. For example,
                // if Rewired id 2 presses back and the profile whose PlayerID is 2 is active, the
                // method returns. If that profile is inactive, or no profile matches id 2, the
                // back button fires.
                if(activeUIWindow == characterSelection && (int)_characterSelection.playerSelectionProfiles[0].PlayerID == rewiredId)
                {
                    if (activeUIWindow == characterSelection && _characterSelection.playerSelectionProfiles[0].IsActive)
                        return;
                }
                else if (activeUIWindow == characterSelection && (int)_characterSelection.playerSelectionProfiles[1].PlayerID == rewiredId)
                {
                    if (_characterSelection.playerSelectionProfiles[1].IsActive)
                        return;
                }
                else if (activeUIWindow == characterSelection && (int)_characterSelection.playerSelectionProfiles[2].PlayerID == rewiredId)
                {
                    if (_characterSelection.playerSelectionProfiles[2].IsActive)
                        return;
                }
                else if (activeUIWindow == characterSelection && (int)_characterSelection.playerSelectionProfiles[3].PlayerID == rewiredId && _characterSelection.playerSelectionProfiles[3].IsActive)
                    return;

                // Pressing back runs the same handlers as clicking the window's own back button,
                // so any state change it causes comes from that button's onClick list.
                activeUIWindow.backButton.onClick.Invoke();
            }
        }
    }

    #region UnityEvent

    /// <summary>
    /// i is a build index passed in from the UI event.
    /// </summary>
    public void LoadScene(int i)
    {
        SceneManager.LoadScene(i);
    }

    /// <summary>
    /// Loads the build index held in LevelSelected, which is 0 unless something set it first.
    /// </summary>
    public void LoadSelectedLevel()
    {
        SceneManager.LoadScene(LevelSelected);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void SetStateMain()
    {
        _state = State.Main;
    }

    public void SetModeSelection()
    {
        _state = State.ModeSelection;
    }

    /// <summary>
    /// The state is set first so the level window is visible before its buttons are chosen.
    /// </summary>
    public void SetLevelSelection()
    {
        _state = State.LevelSelection;

        // Every child of buttonParent is hidden first, so only the buttons of the current mode end
        // up visible.
        foreach (Transform ts in buttonParent)
            ts.gameObject.SetActive(false);

        // For None the title reads "None" and no button is shown. A mode not listed here leaves
        // all buttons hidden and the title unchanged.
        switch (GameManager.Instance._gameProfile.gameMode)
        {
            case GameProfile.GameMode.None:
                levelSelectTitle.text = "None";
                break;
            case GameProfile.GameMode.FreeForAll:
                levelSelectTitle.text = "<size=30>Capture the flag</size>\nfree for all";
                foreach (Button button in buttonsCaptureTheFlagFreeForAll)
                    button.gameObject.SetActive(true);
                break;
            case GameProfile.GameMode.Teams:
                levelSelectTitle.text = "<size=30>Capture the flag</size>\nteams";
                foreach (Button button in buttonsCaptureTheFlagTeams)
                    button.gameObject.SetActive(true);
                break;
            case GameProfile.GameMode.Survival:
                levelSelectTitle.text = "<size=30>survival</size>\ncoop";
                foreach (Button button in buttonsSurvival)
                    button.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Gives focus to the first visible level button for the current mode. For None, or a mode not
    /// listed, nothing is selected.
    /// </summary>
    public void LevelSelectionButtonSync()
    {
        switch (GameManager.Instance._gameProfile.gameMode)
        {
            case GameProfile.GameMode.FreeForAll:
                buttonsCaptureTheFlagFreeForAll[0].Select();
                break;
            case GameProfile.GameMode.Teams:
                buttonsCaptureTheFlagTeams[0].Select();
                break;
            case GameProfile.GameMode.Survival:
                buttonsSurvival[0].Select();
                break;
        }
    }

    public void SetCharacterSelection()
    {
        _state = State.CharacterSelection;
    }

    public void SetStateOptions()
    {
        _state = State.Options;
    }

    public void SetStateGraphics()
    {
        _state = State.Graphics;
    }

    public void SetStateControls()
    {
        _state = State.Controls;

    }

    public void SetStateData()
    {
        _state = State.Data;
    }

    public void SetStateMessageBox()
    {
        _state = State.MessageBox;
    }

    /// <summary>
    /// Wipes all PlayerPrefs, resets the in-memory graphic settings to a new GraphicSettings, and
    /// reloads the current scene by name so the menu starts again from Awake.
    /// </summary>
    public void DeleteUserData()
    {
        PlayerPrefs.DeleteAll();
        GameManager.Instance._gameProfile.optionSettings.graphicSettings = new GameProfile.OptionSettings.GraphicSettings();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    #endregion

    /// <summary>
    /// Each case enables its own window and disables the other eight, then records the window that
    /// back presses should reach.
    /// </summary>
    public void SyncState()
    {
        switch (state)
        {
            case State.Main:
                mainMenu.SetUIWindowActive(true);
                modeSelection.SetUIWindowActive(false);
                levelSelection.SetUIWindowActive(false);
                characterSelection.SetUIWindowActive(false);
                options.SetUIWindowActive(false);
                graphics.SetUIWindowActive(false);
                controls.SetUIWindowActive(false);
                data.SetUIWindowActive(false);
                messageBox.SetUIWindowActive(false);

                activeUIWindow = mainMenu;
                break;
            case State.ModeSelection:
                mainMenu.SetUIWindowActive(false);
                modeSelection.SetUIWindowActive(true);
                levelSelection.SetUIWindowActive(false);
                characterSelection.SetUIWindowActive(false);
                options.SetUIWindowActive(false);
                graphics.SetUIWindowActive(false);
                controls.SetUIWindowActive(false);
                data.SetUIWindowActive(false);
                messageBox.SetUIWindowActive(false);

                activeUIWindow = modeSelection;
                break;
            case State.LevelSelection:
                mainMenu.SetUIWindowActive(false);
                modeSelection.SetUIWindowActive(false);
                levelSelection.SetUIWindowActive(true);
                characterSelection.SetUIWindowActive(false);
                options.SetUIWindowActive(false);
                graphics.SetUIWindowActive(false);
                controls.SetUIWindowActive(false);
                data.SetUIWindowActive(false);
                messageBox.SetUIWindowActive(false);

                activeUIWindow = levelSelection;
                break;
            case State.CharacterSelection:
                mainMenu.SetUIWindowActive(false);
                modeSelection.SetUIWindowActive(false);
                levelSelection.SetUIWindowActive(false);
                characterSelection.SetUIWindowActive(true);
                options.SetUIWindowActive(false);
                graphics.SetUIWindowActive(false);
                controls.SetUIWindowActive(false);
                data.SetUIWindowActive(false);
                messageBox.SetUIWindowActive(false);

                activeUIWindow = characterSelection;
                break;
            case State.Options:
                mainMenu.SetUIWindowActive(false);
                modeSelection.SetUIWindowActive(false);
                levelSelection.SetUIWindowActive(false);
                characterSelection.SetUIWindowActive(false);
                options.SetUIWindowActive(true);
                graphics.SetUIWindowActive(false);
                controls.SetUIWindowActive(false);
                data.SetUIWindowActive(false);
                messageBox.SetUIWindowActive(false);

                activeUIWindow = options;
                break;
            case State.Graphics:
                mainMenu.SetUIWindowActive(false);
                modeSelection.SetUIWindowActive(false);
                levelSelection.SetUIWindowActive(false);
                characterSelection.SetUIWindowActive(false);
                options.SetUIWindowActive(false);
                graphics.SetUIWindowActive(true);
                controls.SetUIWindowActive(false);
                data.SetUIWindowActive(false);
                messageBox.SetUIWindowActive(false);

                activeUIWindow = graphics;
                break;
            case State.Controls:
                mainMenu.SetUIWindowActive(false);
                modeSelection.SetUIWindowActive(false);
                levelSelection.SetUIWindowActive(false);
                characterSelection.SetUIWindowActive(false);
                options.SetUIWindowActive(false);
                graphics.SetUIWindowActive(false);
                controls.SetUIWindowActive(true);
                data.SetUIWindowActive(false);
                messageBox.SetUIWindowActive(false);

                activeUIWindow = controls;
                break;
            case State.Data:
                mainMenu.SetUIWindowActive(false);
                modeSelection.SetUIWindowActive(false);
                levelSelection.SetUIWindowActive(false);
                characterSelection.SetUIWindowActive(false);
                options.SetUIWindowActive(false);
                graphics.SetUIWindowActive(false);
                controls.SetUIWindowActive(false);
                data.SetUIWindowActive(true);
                messageBox.SetUIWindowActive(false);

                activeUIWindow = data;
                break;
            // The message box is shown with no active window, so Update ignores back presses while
            // it is open.
            case State.MessageBox:
                mainMenu.SetUIWindowActive(false);
                modeSelection.SetUIWindowActive(false);
                levelSelection.SetUIWindowActive(false);
                characterSelection.SetUIWindowActive(false);
                options.SetUIWindowActive(false);
                graphics.SetUIWindowActive(false);
                controls.SetUIWindowActive(false);
                data.SetUIWindowActive(false);
                messageBox.SetUIWindowActive(true);

                activeUIWindow = null;
                break;
        }
    }

    /// <summary>
    /// Hides every window but leaves state unchanged, so the state can name a hidden window until
    /// _state is set again.
    /// </summary>
    public void CloseAllWindows()
    {
        mainMenu.SetUIWindowActive(false);
        modeSelection.SetUIWindowActive(false);
        levelSelection.SetUIWindowActive(false);
        characterSelection.SetUIWindowActive(false);
        options.SetUIWindowActive(false);
        graphics.SetUIWindowActive(false);
        controls.SetUIWindowActive(false);
        data.SetUIWindowActive(false);
        messageBox.SetUIWindowActive(false);

        activeUIWindow = null;
    }
}
