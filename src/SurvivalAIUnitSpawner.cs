/*
 * Runs survival waves. It spawns AI units from one config at random locations while SafeToSpawn
 * allows, counts spawns and deaths per wave, and sets up the next wave when every unit of the
 * current one has died. Setting SafeToSpawn rerolls the spawn timer between the wave's min and max
 * time and starts or stops it, and game state changes turn it on only during play. After a spawn
 * or a cleared wave, Update keeps spawning allowed until the wave's count is reached.
 */
using System.Collections.Generic;
using RalnoVex;
using UnityEngine;

public class SurvivalAIUnitSpawner : MonoBehaviour
{
    #region variables
    protected static SurvivalAIUnitSpawner instance;
    public SurvivalProfile survivalProfile;
    public SpawnablePrefabConfig spawnablePrefabConfigUnit;
    public Transform[] randomSpawnLocations;
    public Timer spawnTimer;

    private bool safeToSpawn = true;
    /// <summary>
    /// Set by a spawn or a cleared wave; Update uses it once to decide whether spawning stays
    /// allowed.
    /// </summary>
    bool spawnedUnit;
    private List<Transform> spawnedAI;
    float minTime;
    float maxTime;
    int waveAIAmount;
    /// <summary>
    /// Units spawned and units killed in the current wave; both reset when a wave clears or is set
    /// up.
    /// </summary>
    int spawnedAICounter;
    int spawnedAICounterDead;
    /// <summary>
    /// Index of the next wave to load; SetupWave reads and then increments it, so it sits one past
    /// the running wave.
    /// </summary>
    private int wave;

    float timeWarpTime = 1f;
    float timeWarpTimeScale = 0.25f;
    #endregion
    #region getters/setters
    public static SurvivalAIUnitSpawner Instance
    {
        get { return instance; }
    }

    public bool SafeToSpawn
    {
        get { return safeToSpawn; }
        set {
            safeToSpawn = value;
            
            // Rerolled even when stopping; with min 2 and max 5 any float from 2 to 5 can come
            // out.
            spawnTimer.Time = Random.Range(minTime, maxTime);
            
            if (safeToSpawn)
            {
                // Reset before starting so each spawn waits a fresh interval.
                spawnTimer.Reset();
                spawnTimer.StartTimer();
            }
            else
            {
                spawnTimer.StopTimer();
            }
            
        }
    }

    public int Wave
    {
        get { return wave; }
        set { wave = value; }
    }
    #endregion

    #region event methods

    private void Awake()
    {
        instance = this;
        wave = 0;
        // Loads wave 0 and leaves wave at 1; the profile needs at least one wave.
        SetupWave();

        spawnedAI = new List<Transform>();

        GameManager.OnGameStateEvent += GameManager_OnGameStateEvent;

        SpawnablePrefabConfig.OnSpawnFromPrefabConfig += SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        UnitManager.OnUnitDeath += UnitManager_OnUnitDeath;
    }

    private void GameManager_OnGameStateEvent()
    {
        if(GameManager.Instance._gameState == GameManager.GameState.Playing)
        {
            SafeToSpawn = true;
        }
        else
        {
            SafeToSpawn = false;
        }
    }

    private void OnDestroy()
    {
        GameManager.OnGameStateEvent -= GameManager_OnGameStateEvent;

        SpawnablePrefabConfig.OnSpawnFromPrefabConfig -= SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        UnitManager.OnUnitDeath -= UnitManager_OnUnitDeath;
    }

    private void Start()
    {
        CMFocusSpawnManager.Instance.spawnablePrefabConfigs.Add(spawnablePrefabConfigUnit);
    }

    private void Update() {

        if (spawnedUnit)
        {
            // Example: a wave of 3; after the third spawn the counter equals the amount, so
            // spawning stops until the wave clears.
            if (spawnedAICounter < waveAIAmount)
            {
                SafeToSpawn = true;
            }
            else
            {
                SafeToSpawn = false;
            }
            spawnedUnit = false;
        }
    }

    private void UnitManager_OnUnitDeath(UnitPart unitPart, Vector3 hitPoint, Vector3 hitNormal, float hitVelocity)
    {
        // Only units this spawner made count toward the wave.
        if (spawnedAI.Contains(unitPart.unit.transform))
        {
            spawnedAI.Remove(unitPart.unit.transform);

            spawnedAICounterDead++;

            // After the last kill the counters reset, and spawnedUnit makes Update turn spawning
            // on again with the next wave's amounts.
            if(waveAIAmount == spawnedAICounterDead)
            {
                spawnedAICounter = 0;
                spawnedAICounterDead = 0;
                spawnedUnit = true;
                LastKillTimeWarp();
            }
        }

    }

    private void SpawnablePrefabConfig_OnSpawnFromPrefabConfig(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        if (spawnablePrefabConfigUnit == spawnablePrefabConfig)
        {
            spawnablePrefabConfig.LastSpawned.position = randomSpawnLocations[Random.Range(0, randomSpawnLocations.Length)].position;
        }
    }

    #endregion

    #region methods
    public void SpawnUnit()
    {
        if (SafeToSpawn)
        {
            // The returned transform is kept so deaths can be matched to this spawner.
            spawnedAI.Add(spawnablePrefabConfigUnit.SpawnFromConfig());
            spawnedAICounter++;
            spawnedUnit = true;
        }   
    }

    public void LastKillTimeWarp()
    {
        if(GameManager.Instance._gameState != GameManager.GameState.Winner && !GameCanvasManager.Instance.MenuActive)
        {
            GameManager.Instance.SetTimeScale(timeWarpTimeScale);
            Invoke(nameof(ResetTime), timeWarpTime);
        }
        // The next wave follows a kill under the pause menu too, but none once the match is won.
        if (GameManager.Instance._gameState != GameManager.GameState.Winner)
            SetupWave();
    }

    void ResetTime()
    {
        if (GameManager.Instance._gameState == GameManager.GameState.Winner) return;
        if (GameCanvasManager.Instance.MenuActive) return;

        GameManager.Instance.SetTimeScale(1);
    }

    void SetupWave()
    {
        SurvivalProfile.WaveInfo w;

        // Past the last wave the final wave repeats; with 3 waves, index 5 uses waves[2]. An empty
        // list throws.
        if (wave < survivalProfile.waves.Count)
        {
            w = survivalProfile.waves[wave];
        }
        else
        {
            w = survivalProfile.waves[survivalProfile.waves.Count - 1];
        }

        minTime = w.MinTime;
        maxTime = w.MaxTime;
        waveAIAmount = w.WaveAIAmount;

        spawnedAICounter = 0;
        spawnedAICounterDead = 0;
        // Incremented after loading, so the log shows the wave number counted from 1.
        wave++;

        Debug.Log("WAVE " + wave);
    }
    #endregion
}
