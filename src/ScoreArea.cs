/*
 * Scores when a despawned prefab carries the goal-resource tag. After the base despawn, this area
 * scores a primary point and each related area scores a secondary one. Every point raises the
 * static OnScoreEventEvent. Only the primary point plays the score sound and asks GameManager to
 * check for a winner, and that check runs before the related areas have counted their points.
 */
using UnityEngine;
using System.Collections.Generic;
using RalnoVex;

public class ScoreArea : DespawnArea
{
    public ScoreArea scoreAreaOverride;

    public delegate void ScoreEvent();
    public static event ScoreEvent OnScoreEventEvent;

    [Header("Score Properties")]
    [ReadOnly]
    public int score;

    [Header("Components Properties")]
    public List<Renderer> lights;
    public List<Renderer> lights2;
    public Light lightScoreArea;
    public List<Renderer> isActiveEmitRenderers;
    public SpawnableSoundConfig scoreSound;
    public SpawnableSoundConfig winnerSound;

    public ScoreArea[] relatedScoreAreas;
    private List<Material> lightMaterials;

    public override void DespawnSpawnablePrefab(SpawnablePrefab spawnablePrefab)
    {
        base.DespawnSpawnablePrefab(spawnablePrefab);

        if (spawnablePrefab.gameObject.CompareTag(GameManager.tag_GoalResource))
        {
            ScorePoint();

            if (relatedScoreAreas != null)
            {
                for (int i = 0; i < relatedScoreAreas.Length; i++)
                {
                    // Example: with two related areas, one goal adds a point to three areas and
                    // raises the score event three times.
                    relatedScoreAreas[i].ScorePoint(true);
                }
            }
        }
    }

    private void ScorePoint(bool notPrimary = false)
    {
        score++;

        if (OnScoreEventEvent != null)
        {
            OnScoreEventEvent();
        }

        if (notPrimary)
        {
            return;
        }

        scoreSound.SimplySpawn();

        if (GameManager.Instance != null)
        {
            GameManager.Instance.CheckForWinner();
        }
    }
}
