/*
 * Builds a wall grid from a master CustomGrid and swaps in random layouts over time. Start spawns
 * one prefab per master cell not on the ignore list, wires it to that cell, then clears every
 * cell. Entering the Playing state starts the Timer on this object. ConstructMap picks a layout
 * different from the last one and runs two coroutines side by side: one clears the master cells,
 * the other copies the chosen layout's values into them, each cell after a short delay.
 */
using RalnoVex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GridMap : MonoBehaviour
{
    public GameObject gridPrefab;
    public float gridPrefabSize;
    public CustomGrid customGridMaster;
    /// <summary>
    /// Cells to skip as (x, y), meaning column then row; (2, 0) skips the third cell of the first
    /// row.
    /// </summary>
    public Vector2[] ignoreList; 
    public CustomGrid[] customGrids;

    private Timer timer;
    private int lastIndex = -1;

    void Start()
    {
        GameManager.OnGameStateEvent += GameManager_OnGameStateEvent;
        timer = GetComponent<Timer>();
        for (int y = 0; y < customGridMaster.Row.Count; y++)
        {
            for(int x = 0; x < customGridMaster.Row[y].Column.Count; x++)
            {
                bool isIgnored = false;
                for (int i = 0; i < ignoreList.Length; i++)
                {
                    if (ignoreList[i].x == x && ignoreList[i].y == y)
                    {
                        isIgnored = true;
                    }
                }

                if (!isIgnored)
                {
                    GameObject instance = Instantiate(gridPrefab, Vector3.zero, Quaternion.identity, transform);
                    // Columns step right and rows step down by gridPrefabSize; with size 2, cell
                    // (3, 1) sits at (6, -2, 0).
                    instance.transform.localPosition = new Vector3(gridPrefabSize * x, -(gridPrefabSize * y), 0);
                    instance.GetComponent<DynamicWall>().RegEvents(customGridMaster.Row[y].Column[x]);
                    // Applied once with the cell's current value, so the wall matches its cell
                    // before any later change.
                    instance.GetComponent<DynamicWall>().CustomColumn_OnValueChange(customGridMaster.Row[y].Column[x].GridValue);
                }
            }
        }
        CleanGrid();
    }

    private void OnDestroy()
    {
        GameManager.OnGameStateEvent -= GameManager_OnGameStateEvent;
    }

    private void GameManager_OnGameStateEvent()
    {
        if(GameManager.Instance._gameState == GameManager.GameState.Playing)
        {
            timer.StartTimer();
        }
    }

    public void ConstructMap()
    {
        PickRandomIndex();
        StartCoroutine(CleanGridSync());
        StartCoroutine(LoadCustomGridSync(lastIndex));
    }

    private void PickRandomIndex()
    {
        // Rerolls until the pick differs from the last one when more than one layout exists; with
        // a single layout, index 0 repeats.
        int newValue = Random.Range(0, customGrids.Length);
        if(newValue == lastIndex && customGrids.Length > 1)
        {
            PickRandomIndex();
            return;
        }
        lastIndex = newValue;
    }

    private void CleanGrid()
    {
        for (int y = 0; y < customGridMaster.Row.Count; y++)
        {
            for (int x = 0; x < customGridMaster.Row[y].Column.Count; x++)
            {
                SyncGridCell(x, y, false);
            }
        }
    }

    private IEnumerator CleanGridSync()
    {
        for (int y = 0; y < customGridMaster.Row.Count; y++)
        {
            for (int x = 0; x < customGridMaster.Row[y].Column.Count; x++)
            {
                yield return new WaitForSeconds(0.005f);
                SyncGridCell(x, y, false);
            }
        }
    }

    private IEnumerator LoadCustomGridSync(int index)
    {
        for (int y = 0; y < customGrids[index].Row.Count; y++)
        {
            for (int x = 0; x < customGrids[index].Row[y].Column.Count; x++)
            {
                yield return new WaitForSeconds(0.01f);
                // Cells use the layout's own row and column counts and land on the same x, y in
                // the master grid.
                SyncGridCell(x, y, customGrids[index].Row[y].Column[x].GridValue);
            }
        }
    }

    private void SyncGridCell(int x, int y, bool enable)
    {
        customGridMaster.Row[y].Column[x].GridValue = enable;
    }
}
