/*
 * Keeps one configured unit spawning on a randomized timer. Every event handler writes the
 * SafeToSpawn property, and its setter does the real work: it either restarts spawnTimer or stops
 * it and rolls a new delay between minTime and maxTime. A safety timer starts on the first
 * assignment made during Playing. The spawn timer can only run after SetSafetyOff has been called.
 * SpawnUnit spawns only while SafeToSpawn is true and then clears it, and Start registers the
 * config with CMFocusSpawnManager so the spawned units are tracked there.
 */
using System;
using UnityEngine;
using RalnoVex;

public class BalanceAIUnitSpawner : MonoBehaviour
{
    public SpawnablePrefabConfig spawnablePrefabConfigUnit;
    public Transform[] randomSpawnLocations;
    /// <summary>
    /// Copied into safetyTimer.Time once in Awake, so changing this field later has no effect on
    /// the running game.
    /// </summary>
    public float safetyTime = 120;
    public Timer safetyTimer;
    /// <summary>
    /// Stays false until SetSafetyOff; while false, the setter always takes the branch that stops
    /// spawnTimer.
    /// </summary>
    private bool safetyOff;

    public Timer spawnTimer;
    public float minTime = 30;
    public float maxTime = 40;

    private bool safeToSpawn = true;
    /// <summary>
    /// Every assignment re-evaluates both timers, so assigning the same value still restarts the
    /// spawn timer. Until safetyOff is set, the first assignment during Playing starts the safety
    /// timer instead of the spawn timer.
    /// </summary>
    public bool SafeToSpawn
    {
        get
        {
            return safeToSpawn;
        }
        set
        {
            safeToSpawn = value;

            if(!safetyOff)
            {
                if (safetyTimer._state != Timer.State.Running && GameManager.Instance._gameState == GameManager.GameState.Playing)
                {
                    safetyTimer.StartTimer();
                }
            }

            if (safeToSpawn && safetyOff)
            {                
                spawnTimer.Reset();
                spawnTimer.StartTimer();
            }
            else
            {
                spawnTimer.StopTimer();
                // For example, minTime 30 and maxTime 40 give a fresh float delay somewhere from
                // 30 to 40 for the next run.
                spawnTimer.Time = UnityEngine.Random.Range(minTime, maxTime);
            }
        }
    }

    private void Awake()
    {
        // These are static events, so each subscription must be removed in OnDestroy or a
        // destroyed spawner would keep receiving them.
        GameManager.OnGameStateEvent += GameManager_OnGameStateEvent;
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig += SpawnablePrefabConfig_OnSpawnFromPrefabConfig;
        UnitManager.OnUnitDeath += UnitManager_OnUnitDeath;
        SpawnablePrefab.OnDespawn += SpawnablePrefab_OnDespawn;
        ScoreArea.OnScoreEventEvent += ScoreArea_OnScoreEventEvent;

        safetyTimer.Time = safetyTime;
    }

    private void GameManager_OnGameStateEvent()
    {
        if (GameManager.Instance._gameState == GameManager.GameState.Playing)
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
        SpawnablePrefab.OnDespawn -= SpawnablePrefab_OnDespawn;
        ScoreArea.OnScoreEventEvent -= ScoreArea_OnScoreEventEvent;
    }

    private void Start()
    {
        // Done in Start rather than Awake so that CMFocusSpawnManager's Awake, which sets
        // Instance, has already run for objects loaded together.
        CMFocusSpawnManager.Instance.spawnablePrefabConfigs.Add(spawnablePrefabConfigUnit);
    }

    private void UnitManager_OnUnitDeath(UnitPart unitPart, Vector3 hitPoint, Vector3 hitNormal, float hitVelocity)
    {
        // Reassigning true when a player dies restarts the spawn timer from zero, so the next unit
        // arrives a full interval later.
        if (SafeToSpawn)
        {
            if (unitPart.unit.gameObject.GetComponent<Player>() != null)
            {
                SafeToSpawn = true;
            }
        }

        // Any tracked item carrying an AI component counts, not only units spawned by this
        // component.
        bool aiStillAlive = false;
        for (int i = 0; i < CMFocusSpawnManager.Instance.SpawnedItems.Count; i++)
        {          
            if(CMFocusSpawnManager.Instance.SpawnedItems[i].GetComponent<AI>())
            {
                aiStillAlive = true;
                break;
            }
        }

        if(!aiStillAlive)
        {
            SafeToSpawn = true;
        }
    }

    private void SpawnablePrefabConfig_OnSpawnFromPrefabConfig(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        if (spawnablePrefabConfigUnit == spawnablePrefabConfig)
        {
            // The integer overload of Random.Range excludes its upper bound, so the index is
            // always within the array.
            spawnablePrefabConfig.LastSpawned.position = randomSpawnLocations[UnityEngine.Random.Range(0, randomSpawnLocations.Length)].position;
        }        
    }

    private void SpawnablePrefab_OnDespawn(SpawnablePrefab spawnablePrefab)
    {
        for (int i = 0; i < CMFocusSpawnManager.Instance.SpawnedItems.Count; i++)
        {
            // A despawn of any tracked item re-enables spawning, not only this spawner's own unit.
            if (CMFocusSpawnManager.Instance.SpawnedItems[i] == spawnablePrefab.transform)
            {
                SafeToSpawn = true;
                break;
            }
        }
    }

    private void ScoreArea_OnScoreEventEvent()
    {
        // Reassigning true restarts the spawn timer and delays the next spawn by a full interval;
        // when spawning is blocked, nothing happens.
        if (SafeToSpawn)
        {
            SafeToSpawn = true;
        }
    }

    public void SpawnUnit()
    {
        if (SafeToSpawn)
        {
            spawnablePrefabConfigUnit.SimplySpawn();
            // Clearing the flag stops spawnTimer and rolls a new delay; spawning stays blocked
            // until a death, despawn or state change sets it again.
            SafeToSpawn = false;
        }
    }

    public void SetSafetyOff()
    {
        // Order matters: safetyOff must be true before the assignment, so that the setter takes
        // the restart branch.
        safetyOff = true;
        SafeToSpawn = true;
    }
}
