/*
 * Manages one player's spawn point. It registers its spawn config with the camera focus manager,
 * shows a prompt or a countdown in that player's canvas text, and spawns the character when the
 * select button is pressed. Static spawn, death and despawn events are filtered against this
 * point's own config and last spawned player, which hides or shows the text and starts DelayTimer.
 * SafeToSpawn is cleared after each spawn and, together with the game-mode check, gates the next
 * one.
 */
using RalnoVex;
using UnityEngine;

public class PlayerSpawn : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Its int value also indexes PlayersText and selects the Rewired player, so it must be a valid
    /// index for both.
    /// </summary>
    [SerializeField] private GameManager.Players playerID;
    public GameManager.Players PlayerID
    {
        get { return playerID; }
        set { playerID = value; }
    }
    [SerializeField] private Timer delayTimer;
    public Timer DelayTimer
    {
        get { return delayTimer; }
        set { delayTimer = value; }
    }
    [SerializeField, ReadOnly] private bool safeToSpawn = true;
    public bool SafeToSpawn
    {
        get { return safeToSpawn; }
        set { safeToSpawn = value; }
    }
    
    private Rewired.Player rewiredPlayer;
    private SpawnablePrefabConfig spawnablePrefabConfig;
    /// <summary>
    /// Character spawned from this point; compared with dying units and despawned prefabs to tell
    /// which events belong here.
    /// </summary>
    Player lastSpawnedPlayer;
    #endregion
    #region EventMethods
    private void Awake()
    {
        spawnablePrefabConfig = GetComponent<SpawnablePrefabConfig>();
        // These events are static, so every PlayerSpawn receives every event and each handler
        // compares against its own objects; OnDestroy removes the handlers so they stop being
        // called.
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig += SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        UnitManager.OnUnitDeath += UnitManager_OnUnitDeath;
        SpawnablePrefab.OnDespawn += SpawnablePrefab_OnDespawn;
    }

    private void OnDestroy()
    {
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig -= SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        UnitManager.OnUnitDeath -= UnitManager_OnUnitDeath;
        SpawnablePrefab.OnDespawn -= SpawnablePrefab_OnDespawn;
    }

    private void SpawnablePrefabConfig_OnSpawnFromPrefabConfig(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        // React only to spawns from this point's own config.
        if (this.spawnablePrefabConfig == spawnablePrefabConfig)
        {
            lastSpawnedPlayer = spawnablePrefabConfig.LastSpawned.GetComponent<Player>();
            lastSpawnedPlayer.PlayerId = (int)PlayerID;

            // The prompt stays hidden while this player is alive.
            if (GameCanvasManager.Instance != null) GameCanvasManager.Instance.PlayersText[(int)PlayerID].gameObject.SetActive(false);
            if (GameManager.Instance != null) GameManager.Instance.CheckSpawnedPlayerStatus(this, lastSpawnedPlayer);
        }
    }

    private void UnitManager_OnUnitDeath(UnitPart unitPart, Vector3 hitPoint, Vector3 hitNormal, float hitVelocity)
    {
        // Only this point's player restarts the delay; in Survival a death may end the match, so
        // the winner check runs here.
        if(lastSpawnedPlayer == unitPart.unit)
        {
            if (GameCanvasManager.Instance != null) GameCanvasManager.Instance.PlayersText[(int)PlayerID].gameObject.SetActive(true);
            DelayTimer.StartTimer();

            if (GameManager.Instance._gameProfile.gameMode == GameProfile.GameMode.Survival)
                GameManager.Instance.CheckForWinner();
        }   
    }

    private void SpawnablePrefab_OnDespawn(SpawnablePrefab spawnablePrefab)
    {
        // A despawn without a death also brings back the text and restarts the delay.
        if (lastSpawnedPlayer == spawnablePrefab)
        {
            if (GameCanvasManager.Instance != null) GameCanvasManager.Instance.PlayersText[(int)PlayerID].gameObject.SetActive(true);
            DelayTimer.StartTimer();
        }
    }

    private void Start()
    {
        // Done in Start rather than Awake, after every object in the scene has run Awake.
        CMFocusSpawnManager.Instance.spawnablePrefabConfigs.Add(spawnablePrefabConfig);

        // The text is shown only for player IDs the game profile marks active.
        if (GameCanvasManager.Instance != null) 
            GameCanvasManager.Instance.PlayersText[(int)PlayerID].gameObject.SetActive(GameManager.Instance._gameProfile.CheckIfPlayerIDIsActive((int)PlayerID));

        rewiredPlayer = Rewired.ReInput.players.GetPlayer((int)PlayerID);

        // -1 means the ID has no playable character, so the text keeps its current color.
        int index = GameManager.Instance._gameProfile.GetPlayerIDIndex((int)PlayerID);
        if (index != -1)
        {
            if (GameCanvasManager.Instance != null)
            {
                GameCanvasManager.Instance.PlayersText[(int)PlayerID].color = GameManager.Instance._gameProfile.playableCharacters[index].Charater.primaryColor;
            }
        }
    }

    private void Update()
    {
        
        // Shows the press prompt while spawning is allowed; otherwise a countdown while DelayTimer
        // runs, or blank text.
        if (ValidatePlayerSpawn())
        {
            if (GameCanvasManager.Instance != null) GameCanvasManager.Instance.PlayersText[(int)PlayerID].SetText("Press <size=125%><sprite=0 tint=1>");
        }     
        else
        {
           
            if(DelayTimer._state == Timer.State.Running)
            {
                if (GameCanvasManager.Instance != null) 
                {
                    // "{0:2}" prints two decimals; example, Time 3 and countdown 1.25 display
                    // 1.75.
                    if(ValidatePlayerSpawnText()) GameCanvasManager.Instance.PlayersText[(int)PlayerID].SetText("{0:2}", (DelayTimer.Time - DelayTimer.countdown) % 1000);
                    else GameCanvasManager.Instance.PlayersText[(int)PlayerID].SetText("");
                }
                
            }
            // Also clears the text during Survival play when the timer isn't running.
            if (!ValidatePlayerSpawnText() && GameCanvasManager.Instance != null)
            {
                GameCanvasManager.Instance.PlayersText[(int)PlayerID].SetText("");
            }
        }

        // These checks run after the branches above, so a won game or an active capture camera
        // blanks whatever text was just written.
        if (GameManager.Instance != null && GameManager.Instance._gameState == GameManager.GameState.Winner)
            if (GameCanvasManager.Instance != null) GameCanvasManager.Instance.PlayersText[(int)PlayerID].SetText(string.Empty);

        if (CaptureCameraManager.Instance != null)
        {
            if (CaptureCameraManager.Instance.IsEnabled)
            {
                if (GameCanvasManager.Instance != null) GameCanvasManager.Instance.PlayersText[(int)PlayerID].SetText(string.Empty);
            }
        }

        if (GameCanvasManager.Instance != null)
        {
            // With a menu open, the text updates above still run but button input is ignored.
            if (GameCanvasManager.Instance.MenuActive)
            {
                return;
            }
        }

        // spawn hero
        if (ValidatePlayerSpawn())
        {
            if (rewiredPlayer.GetButtonDown(Player.buttonSelect))
            {
                if(lastSpawnedPlayer != null)
                {
                    // A living, active player from this point already exists, so the press is
                    // ignored; a dead or inactive one can be replaced.
                    if(!lastSpawnedPlayer.Dead && lastSpawnedPlayer.gameObject.activeSelf)
                        return;
                }

                int index = GameManager.Instance._gameProfile.GetPlayerIDIndex((int)PlayerID);
                if (index != -1)
                {
                    if (GameCanvasManager.Instance != null)
                    {
                        GameCanvasManager.Instance.PlayersText[(int)PlayerID].color = GameManager.Instance._gameProfile.playableCharacters[index].Charater.primaryColor;
                    }
                }

                // lastSpawnedPlayer and its PlayerId are set in the spawn event handler, not here.
                spawnablePrefabConfig.Spawn().GetComponent<Unit>();

                // Blocks further spawns until SafeToSpawn is set true again through the property.
                SafeToSpawn = false;
            }
        }
    }

    private bool ValidatePlayerSpawn()
    {
        // Spawning needs both the game-mode check and SafeToSpawn.
        return ValidatePlayerSpawnText() && SafeToSpawn;
    }

    private bool ValidatePlayerSpawnText()
    {
        // In Survival there is no prompt or spawn during play or after a winner; other modes
        // always pass.
        if(GameManager.Instance._gameProfile.gameMode == GameProfile.GameMode.Survival)
        {
            if (GameManager.Instance._gameState == GameManager.GameState.Playing || GameManager.Instance._gameState == GameManager.GameState.Winner)
            {
                return false;
            }
        }

        return true;
    }
    #endregion
    #region Methods
    #endregion
}
