/*
 * Runs a match through four states (Idle, Warmup, Playing, Winner) and keeps switches, music, time
 * scale, camera and each player's score display in step with them. Every assignment to the
 * _gameState property calls SyncGameStat and then raises the static OnGameStateEvent. Spawners
 * report new units through CheckSpawnedPlayerStatus. The first report for a profile activates it
 * and can start or restart warmup once the game mode's player minimum is met. CheckForWinner ends
 * the match by mode, frames the camera on the deciding spot and slows time. Graphic options in the
 * game profile are pushed onto every post-processing volume at Start.
 */
using RalnoVex;
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;
using Cinemachine;

public class GameManager : MonoBehaviour
{
    #region VARIABLES
    public static string tag_GoalResource = "GoalResource";
    /// <summary>
    /// Assigned in Awake, so the last GameManager to wake is the one Instance returns.
    /// </summary>
    protected static GameManager instance;
    [SerializeField, Header("Player Settings")] private GameProfile gameProfile;
    /// <summary>
    /// Write through _gameState, not this field, so the state's side effects and event actually
    /// run.
    /// </summary>
    [SerializeField, ReadOnly] private GameState gameState;
    [SerializeField, Header("Sound Properties")] private AudioMixer audioMixerSound2D;
    [SerializeField] private AudioMixer audioMixerSound3D;
    [SerializeField] private AudioMixer audioMixerMusic;
    [SerializeField, Header("Mode Events")] private UnityEvent onIdleUnityEvent;
    [SerializeField] private UnityEvent onWarmupUnityEvent;
    [SerializeField] private UnityEvent onPlayingUnityEvent;
    [SerializeField] private UnityEvent onWinnerUnityEvent;
    /// <summary>
    /// Both timers are reset and then started each time their state is entered, so re-entering
    /// Warmup restarts the countdown from the beginning.
    /// </summary>
    [SerializeField, Header("Timers")] private RalnoVex.Timer timerWarmup;
    [SerializeField] private RalnoVex.Timer timerWinner;
    /// <summary>
    /// A profile's position in this list is the value stored in WinnerIndex when that profile wins
    /// a scoring match.
    /// </summary>
    [SerializeField] private List<PlayerProfile> _playerProfiles;
    /// <summary>
    /// Only the non-Survival branch of CheckForWinner writes this, so after a Survival match it
    /// still holds its previous value.
    /// </summary>
    private int winnerIndex;
    #endregion

    #region METHODS
    /// <summary>
    /// Runs on every _gameState assignment, even when the same state is assigned again. Switches go
    /// idle in every state except Playing, where they are hard reset. Only Idle rebuilds the music
    /// group tracks before choosing an intensity. Music calls are skipped when no MusicManager
    /// exists.
    /// </summary>
    private void SyncGameStat()
    {
        switch (_gameState)
        {
            case GameState.Idle:
                OnIdleUnityEvent.Invoke();
                SyncAllSwitchs(true);
                if (MusicManager.Instance)
                {
                    MusicManager.Instance.SetupGroupTrack();
                    MusicManager.Instance.SetState_Mild();
                }
                break;
            case GameState.Warmup:
                OnWarmupUnityEvent.Invoke();
                SyncAllSwitchs(true);
                if (MusicManager.Instance)
                {
                    MusicManager.Instance.SetState_Medium();
                }
                break;
            case GameState.Playing:
                OnPlayingUnityEvent.Invoke();
                SyncAllSwitchs(false);
                if (MusicManager.Instance)
                {
                    MusicManager.Instance.SetState_High();
                }
                break;
            case GameState.Winner:
                OnWinnerUnityEvent.Invoke();
                if (MusicManager.Instance)
                {
                    MusicManager.Instance.SetState_NoMusic();
                }
                SyncAllSwitchs(true);
                break;
        }
    }
    /// <summary>
    /// Searches the scene for SwitchButton objects on every call rather than caching them, so
    /// switches created or enabled later are still reached.
    /// </summary>
    private void SyncAllSwitchs(bool isIdle)
    {
        var switchs = FindObjectsOfType<SwitchButton>();
        for (int i = 0; i < switchs.Length; i++)
        {
            if (isIdle)
            {
                switchs[i].SetIdle();
            }
            else
            {
                switchs[i].HardReset();
            }
        }
    }
    /// <summary>
    /// The physics step is scaled with time so it keeps the same real-time rate: at 0.25,
    /// fixedDeltaTime becomes 0.005 game seconds, which is still 0.02 real seconds per step. The 3D
    /// mixer's exposed "Pitch" parameter follows the same factor, so slowed-down world sounds drop
    /// in pitch.
    /// </summary>
    public void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
        Time.fixedDeltaTime = timeScale * 0.02f;
        _audioMixerSound3D.SetFloat("Pitch", Time.timeScale);
    }
    public void SetGameStateIdle()
    {
        _gameState = GameState.Idle;
    }
    /// <summary>
    /// State is assigned first, so the warmup event and music change fire before the timer is
    /// restarted. This is called again each time another player joins during warmup.
    /// </summary>
    public void SetGameStateWarmup()
    {
        _gameState = GameState.Warmup;
        TimerWarmup.Reset();
        TimerWarmup.StartTimer();
    }
    /// <summary>
    /// Entering Playing also spawns a goal resource when a ResourceSpawner exists.
    /// </summary>
    public void SetGameStatePlaying()
    {
        _gameState = GameState.Playing;
        if (ResourceSpawner.Instance != null)
        {
            ResourceSpawner.Instance.SpawnResource();
        }
    }
    /// <summary>
    /// Time scale is reset here because Time.timeScale persists across scene loads, and a reload
    /// from the Winner state would otherwise start at 0.25.
    /// </summary>
    private void Awake()
    {
        instance = this;
        ScoreArea.OnScoreEventEvent += ScoreArea_OnScoreEventEvent;
        SetTimeScale(1f);
    }
    private void OnDestroy()
    {
        // The score event is static and outlives this object. Without unsubscribing, a reloaded
        // scene would keep calling the handler on the destroyed manager.
        ScoreArea.OnScoreEventEvent -= ScoreArea_OnScoreEventEvent;
    }
    private void Start()
    {
        // Entering Idle here fires the idle event and sets up music. Every profile's visuals are
        // then synced to its stored IsActive flag.
        SetGameStateIdle();
        for (int i = 0; i < playerProfiles.Count; i++)
        {
            playerProfiles[i].playerComponents.SyncCompnents(playerProfiles[i]);
        }
        SyncGraphicSettings();
    }
    private void Update()
    {
        
    }

    /// <summary>
    /// Matches the spawner by reference and handles only the first matching profile. The unit is
    /// recorded on every spawn. Only the first report for an inactive profile activates it,
    /// refreshes its visuals and rechecks whether warmup can start. A spawner with no matching
    /// profile changes nothing.
    /// </summary>
    public void CheckSpawnedPlayerStatus(PlayerSpawn playerSpawn, Unit lastSpawnedUnit)
    {
        for (int i = 0; i < playerProfiles.Count; i++)
        {
            if (playerProfiles[i].PlayerSpawn == playerSpawn)
            {
                playerProfiles[i].LastSpawnedUnit = lastSpawnedUnit;
                if (!playerProfiles[i].IsActive)
                {
                    playerProfiles[i].IsActive = true;
                    playerProfiles[i].playerComponents.SyncCompnents(playerProfiles[i]);
                    SyncWarmupGameState();
                }
                return;
            }
        }
    }
    public void CheckForWinner()
    {
        // In Survival the match ends when no profile has a unit that is alive and active in the
        // hierarchy. Profiles that never spawned count as out, and no winner index is recorded.
        if (gameProfile.gameMode == GameProfile.GameMode.Survival)
        {
            bool everyoneIsDeadOrInactive = true;
            for (int i = 0; i < playerProfiles.Count; i++)
            {
                if (playerProfiles[i].LastSpawnedUnit != null && !playerProfiles[i].LastSpawnedUnit.Dead && playerProfiles[i].LastSpawnedUnit.gameObject.activeInHierarchy)
                {
                    everyoneIsDeadOrInactive = false;
                    break;
                }
            }
            if (everyoneIsDeadOrInactive)
            {
                if(UnitManager.LastKilledPlayer != null)
                {
                    // Priority 11 makes the default gameplay camera beat any camera with a lower
                    // priority. The Follow and LookAt target transforms themselves are moved. For
                    // a player at (4, 2, 0), Follow moves to (3, 3, -3) and LookAt to (4, 2, 0).
                    CMGameplayManager.Instance.gameplayCameraDefault.Priority = 11;
                    CMGameplayManager.Instance.gameplayCameraDefault.Follow.position = new Vector3(UnitManager.LastKilledPlayer.transform.position.x - 1, UnitManager.LastKilledPlayer.transform.position.y + 1, -3); 
                    CMGameplayManager.Instance.gameplayCameraDefault.LookAt.position = UnitManager.LastKilledPlayer.transform.position;
                }
                // Winner is set even when no last-killed player exists; only the camera framing is
                // skipped.
                _gameState = GameState.Winner;
                TimerWinner.Reset();
                TimerWinner.StartTimer();
                SetTimeScale(0.25f);
                return;
            }
        }
        else
        {
            // The loop does not stop at a winner. Each profile scoring over 2 re-enters Winner and
            // overwrites WinnerIndex, so the highest such index is kept. Every profile's respawn
            // delay is also recomputed on each call.
            for (int i = 0; i < playerProfiles.Count; i++)
            {
                // More than 2 means the third point ends the match.
                if (playerProfiles[i].playerComponents.ScoreArea.score > 2)
                {
                    _gameState = GameState.Winner;
                    WinnerIndex = i;
                    TimerWinner.Reset();
                    TimerWinner.StartTimer();
                    CMGameplayManager.Instance.gameplayCameraDefault.Priority = 11;
                    CMGameplayManager.Instance.gameplayCameraDefault.Follow.position = new Vector3(playerProfiles[i].playerComponents.ScoreArea.transform.position.x - 1, playerProfiles[i].playerComponents.ScoreArea.transform.position.y + 1, -3);
                    CMGameplayManager.Instance.gameplayCameraDefault.LookAt.position = playerProfiles[i].playerComponents.ScoreArea.transform.position;

                    playerProfiles[i].playerComponents.ScoreArea.winnerSound.SimplySpawn();
                    SetTimeScale(0.25f);
                    if (ResourceSpawner.Instance != null)
                    {
                        // Turning off looping keeps the spawner from producing more goal resources
                        // once the match is decided.
                        ResourceSpawner.Instance.spawnablePrefabConfigResource.Loop = false;
                    }                   
                }

                // Respawn delay grows with score as 3 + score × 2 seconds, using the override
                // area's score when one is set. A score of 2 gives a 7-second delay.
                if (playerProfiles[i].playerComponents.ScoreArea.scoreAreaOverride != null)
                {
                    playerProfiles[i].PlayerSpawn.DelayTimer.Time = 3f + playerProfiles[i].playerComponents.ScoreArea.scoreAreaOverride.score * 2f;
                }
                else
                {
                    playerProfiles[i].PlayerSpawn.DelayTimer.Time = 3f + playerProfiles[i].playerComponents.ScoreArea.score * 2f;
                }

            }
        }
    }
    /// <summary>
    /// Counts active profiles against the mode's minimum: 2 for FreeForAll, 3 for Teams, 1 for
    /// Survival, and 0 for any other mode, which always passes. It acts only from Idle or Warmup,
    /// so joins during Playing or Winner do not restart warmup.
    /// </summary>
    private void SyncWarmupGameState()
    {
        int currentActivePlayers = 0;
        for (int i = 0; i < playerProfiles.Count; i++)
        {
            if (playerProfiles[i].IsActive)
            {
                currentActivePlayers++;
            }
        }
        int minimumActivePlayers = 0;
        switch (gameProfile.gameMode)
        {
            case GameProfile.GameMode.FreeForAll:
                minimumActivePlayers = 2;
                break;
            case GameProfile.GameMode.Teams:
                minimumActivePlayers = 3;
                break;
            case GameProfile.GameMode.Survival:
                minimumActivePlayers = 1;
                break;
        }
        if (currentActivePlayers >= minimumActivePlayers)
        {
            if (_gameState == GameState.Idle || _gameState == GameState.Warmup)
            {
                SetGameStateWarmup();
            }
        }
    }
    #endregion

    #region EVENTS
    /// <summary>
    /// Refreshes score lights after any scoring event. Inactive profiles are skipped, so their
    /// displays keep whatever they last showed.
    /// </summary>
    private void ScoreArea_OnScoreEventEvent()
    {
        for (int i = 0; i < playerProfiles.Count; i++)
        {
            if (playerProfiles[i].IsActive)
            {
                playerProfiles[i].playerComponents.SyncCompnents(playerProfiles[i]);
            }
        }
    }
    #endregion

    #region BUTTON FUNCTIONS
    /// <summary>
    /// The menu is hidden and the loading panel shown before the load call, so the panel is visible
    /// while the build-index scene loads.
    /// </summary>
    public void LoadScene(int i)
    {
        GameCanvasManager.Instance.menuPanel.SetActive(false);
        GameCanvasManager.Instance.loadingPanel.SetActive(true);

        SceneManager.LoadScene(i);
    }
    public void RestartScene()
    {
        GameCanvasManager.Instance.menuPanel.SetActive(false);
        GameCanvasManager.Instance.loadingPanel.SetActive(true);

        // Reloads the current scene by name, which also rebuilds this manager and resets time
        // scale in Awake.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void FinishGame()
    {
        // Only shows the menu and leaves the game state as it is.
        GameCanvasManager.Instance.MenuActive = true;
    }
    #endregion

    #region GRAPHIC SETTINGS

    /// <summary>
    /// Requires a main camera carrying a PostProcessLayer. The stored anti-aliasing value is cast
    /// directly to PostProcessLayer.Antialiasing, so its numbering must match that enum. Each
    /// effect is toggled on every volume in the scene, and shadows are switched globally through
    /// QualitySettings.
    /// </summary>
    public void SyncGraphicSettings()
    {
        // Anti-Aliasing
        Camera.main.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>().antialiasingMode = (UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing)_gameProfile.optionSettings.graphicSettings.AntiAliasing;

        // Ambient Occlusion
        UpdatePostProcessingEffect<UnityEngine.Rendering.PostProcessing.AmbientOcclusion>(_gameProfile.optionSettings.graphicSettings.AmbientOcclusion);

        // Bloom
        UpdatePostProcessingEffect<UnityEngine.Rendering.PostProcessing.Bloom>(_gameProfile.optionSettings.graphicSettings.Bloom);

        // Color Grading
        UpdatePostProcessingEffect<UnityEngine.Rendering.PostProcessing.ColorGrading>(_gameProfile.optionSettings.graphicSettings.ColorGrading);

        // Depth Of Field
        UpdatePostProcessingEffect<UnityEngine.Rendering.PostProcessing.DepthOfField>(_gameProfile.optionSettings.graphicSettings.DepthOfField);

        // Motion Blur
        UpdatePostProcessingEffect<UnityEngine.Rendering.PostProcessing.MotionBlur>(_gameProfile.optionSettings.graphicSettings.MotionBlur);

        // Reflections
        UpdatePostProcessingEffect<UnityEngine.Rendering.PostProcessing.ScreenSpaceReflections>(_gameProfile.optionSettings.graphicSettings.Reflections);

        // Shadows
        if (_gameProfile.optionSettings.graphicSettings.Shadows)
        {
            QualitySettings.shadows = ShadowQuality.All;
        }
        else
        {
            QualitySettings.shadows = ShadowQuality.Disable;
        }
    }
    /// <summary>
    /// Forces the effect of type T on or off by overriding its enabled flag in every
    /// PostProcessVolume profile and every CinemachinePostProcessing profile in the scene. Each of
    /// those profiles must contain a T setting, because the result of GetSetting is used without a
    /// check.
    /// </summary>
    public void UpdatePostProcessingEffect<T>(bool enable) where T : UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings
    {
        var postprocessingVolumes = FindObjectsOfType<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
        for (int i = 0; i < postprocessingVolumes.Length; i++)
        {
            postprocessingVolumes[i].profile.GetSetting<T>().enabled.Override(enable);
        }
        var cinemachinePostFXs = FindObjectsOfType<Cinemachine.PostFX.CinemachinePostProcessing>();
        for (int i = 0; i < cinemachinePostFXs.Length; i++)
        {
            cinemachinePostFXs[i].Profile.GetSetting<T>().enabled.Override(enable);
        }
    }
    #endregion

    #region GET SET
    public GameProfile _gameProfile
    {
        get { return gameProfile; }
        set { gameProfile = value; }
    }
    /// <summary>
    /// The setter always writes, syncs and raises the event in that order, so subscribers to
    /// OnGameStateEvent see the state's events, switches and music already applied.
    /// </summary>
    public GameState _gameState
    {
        get { return gameState; }
        set
        {
            gameState = value;
            SyncGameStat();
            if (OnGameStateEvent != null)
            {
                OnGameStateEvent();
            }
        }
    }

    public AudioMixer _audioMixerSound2D 
    { 
        get { return audioMixerSound2D; }
        set { audioMixerSound2D = value; }
    }
    public AudioMixer _audioMixerSound3D
    {
        get { return audioMixerSound3D; }
        set { audioMixerSound3D = value; }
    }
    public AudioMixer _audioMixerMusic
    {
        get { return audioMixerMusic; }
        set { audioMixerMusic = value; }
    }
    public UnityEvent OnIdleUnityEvent
    {
        get { return onIdleUnityEvent; }
        set{ onIdleUnityEvent = value; }
    }
    public UnityEvent OnWarmupUnityEvent
    {
        get { return onWarmupUnityEvent; }
        set { onWarmupUnityEvent = value; }
    }
    public UnityEvent OnPlayingUnityEvent
    {
        get { return onPlayingUnityEvent; }
        set { onPlayingUnityEvent = value; }
    }
    public UnityEvent OnWinnerUnityEvent
    {
        get { return onWinnerUnityEvent; }
        set { onWinnerUnityEvent = value; }
    }
    public RalnoVex.Timer TimerWarmup
    {
        get { return timerWarmup; }
        set { timerWarmup = value; }
    }
    public RalnoVex.Timer TimerWinner
    {
        get { return timerWinner; }
        set { timerWinner = value; }
    }
    public static GameManager Instance
    {
        get { return instance; }
    }
    public List<PlayerProfile> playerProfiles
    {
        get { return _playerProfiles; }
        set { _playerProfiles = value; }
    }

    public delegate void GameStateEvent();
    /// <summary>
    /// Static, so listeners stay subscribed across scene reloads until they remove themselves.
    /// </summary>
    public static event GameStateEvent OnGameStateEvent;

    public int WinnerIndex
    {
        get { return winnerIndex; }
        set { winnerIndex = value; }
    }
    #endregion

    #region ENUMS
    /// <summary>
    /// Declared in the order a match moves through: CheckSpawnedPlayerStatus leads from Idle to
    /// Warmup, and CheckForWinner leads to Winner.
    /// </summary>
    public enum GameState
    {
        Idle,
        Warmup,
        Playing,
        Winner
    }
    public enum GravityLayers
    {
        Default = 0,
        NorGravity = 1,
        NorGravityForward = 2,
        NorGravityBackward = 3,
        Unstickable = 4,
        Projectile = 5,
        Liquid = 6,
    };
    public enum Players
    {
        None = -1,
        Player1 = 0,
        Player2 = 1,
        Player3 = 2,
        Player4 = 3,
    };
    #endregion

    #region HELPERS
    /// <summary>
    /// One inspector-configured player slot: its unit profile supplies the color, its spawner links
    /// reported units back to it, and its components hold the score display. Active status and last
    /// unit are filled in at runtime.
    /// </summary>
    [System.Serializable]
    public class PlayerProfile
    {
        #region VARIABLES
        [SerializeField] private UnitProfile unitProfile;  
        [SerializeField] private PlayerSpawn playerSpawn;
        [SerializeField] private PlayerComponents _playerComponents;
        /// <summary>
        /// Set true by CheckSpawnedPlayerStatus. Nothing in this class sets it back to false.
        /// </summary>
        [SerializeField, ReadOnly] private bool isActive;
        [SerializeField, ReadOnly] private Unit lastSpawnedUnit;
        #endregion

        #region Helper Classes
        [System.Serializable]
        public class PlayerComponents
        {
            #region VARIABLES
            [SerializeField] private ScoreArea scoreArea;
            [SerializeField] private List<GameObject> isActiveGameObjects;
            [SerializeField] private List<GameObject> notActiveGameObjects;
            #endregion

            #region METHODS
            /// <summary>
            /// Takes the profile as an argument because the nested class has no reference to it.
            /// Active profiles with a score area get tinted lights and renderers. Score lights show
            /// the score as a count: with score 2 and four lights, lights 0 and 1 take the player
            /// color and lights 2 and 3 go black. The object lists are toggled for active and
            /// inactive profiles alike and must not be null.
            /// </summary>
            public void SyncCompnents(PlayerProfile playerProfile)
            {
                if (playerProfile.isActive && ScoreArea != null)
                {
                    if (ScoreArea.lightScoreArea!= null)
                    {
                        ScoreArea.lightScoreArea.color = playerProfile._unitProfile.primaryColor;
                    }
                    if (ScoreArea.isActiveEmitRenderers != null)
                    {
                        for (int i = 0; i < ScoreArea.isActiveEmitRenderers.Count; i++)
                        {
                            // Emission is dimmed to the player color times
                            // LinearToGammaSpace(0.25), about 0.54. Reading .material gives each
                            // renderer its own material instance.
                            ScoreArea.isActiveEmitRenderers[i].material.SetColor("_EmissionColor", playerProfile._unitProfile.primaryColor * Mathf.LinearToGammaSpace(0.25f));
                        }
                    }
                    if (ScoreArea.lights != null)
                    {
                        for (int i = 0; i < ScoreArea.lights.Count; i++)
                        {
                            if (ScoreArea.lights[i] != null && ScoreArea.lights[i].material != null)
                            {
                                if (i < ScoreArea.score)
                                {
                                    ScoreArea.lights[i].material.SetColor("_EmissionColor", playerProfile._unitProfile.primaryColor);
                                }
                                else
                                {
                                    ScoreArea.lights[i].material.SetColor("_EmissionColor", Color.black);
                                }
                            }
                        }
                    }
                    if (ScoreArea.lights2 != null)
                    {
                        for (int i = 0; i < ScoreArea.lights2.Count; i++)
                        {
                            if (ScoreArea.lights2[i] != null && ScoreArea.lights2[i].material != null)
                            {
                                if (i < ScoreArea.score)
                                {
                                    ScoreArea.lights2[i].material.SetColor("_EmissionColor", playerProfile._unitProfile.primaryColor);
                                }
                                else
                                {
                                    ScoreArea.lights2[i].material.SetColor("_EmissionColor", Color.black);
                                }
                            }
                        }
                    }
                }
                // Objects in the first list show only while the profile is active; objects in the
                // second list show only while it is not.
                for (int i = 0; i < isActiveGameObjects.Count; i++)
                {
                    isActiveGameObjects[i].SetActive(playerProfile.isActive);
                }
                for (int i = 0; i < notActiveGameObjects.Count; i++)
                {
                    notActiveGameObjects[i].SetActive(!playerProfile.isActive);
                }
            }
            #endregion

            #region GET SET
            public ScoreArea ScoreArea
            {
                get { return scoreArea; }
                set { scoreArea = value; }
            }
            public List<GameObject> IsActiveGameObjects
            {
                get { return isActiveGameObjects; }
                set { isActiveGameObjects = value; }
            }
            public List<GameObject> NotActiveGameObjects
            {
                get { return notActiveGameObjects; }
                set { notActiveGameObjects = value; }
            }
            #endregion
        }
        #endregion

        #region GET SET
        public UnitProfile _unitProfile
        {
            get { return unitProfile; }
            set { unitProfile = value; }
        }
        public PlayerSpawn PlayerSpawn
        {
            get { return playerSpawn; }
            set { playerSpawn = value; }
        }
        public PlayerComponents playerComponents
        {
            get { return _playerComponents; }
            set { _playerComponents = value; }
        }
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }
        public Unit LastSpawnedUnit
        {
            get { return lastSpawnedUnit; }
            set { lastSpawnedUnit = value; }
        }
        #endregion
    }
    #endregion
}
