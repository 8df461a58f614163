/*
 * Holds the level's circular gravity force components and exposes the last-woken instance
 * statically, so other code can switch all of them together.
 */
using RalnoVex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using TMPro;

public class LevelGravityManager : MonoBehaviour
{
    #region VARIABLES   
    protected static LevelGravityManager instance;
    [SerializeField]
    private List<CircularGravityForce.CGF> cgfs;
    #endregion

    #region METHODS
    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Sets Enable on each listed force in order. The list must be assigned and contain no null
    /// entries.
    /// </summary>
    public void EnableCGFs(bool enable)
    {
        for (int i = 0; i < Cgfs.Count; i++)
        {
            Cgfs[i].Enable = enable;
        }
    }
    #endregion

    #region GET SET
    public static LevelGravityManager Instance
    {
        get { return instance; }
    }
    public List<CircularGravityForce.CGF> Cgfs
    {
        get { return cgfs; }
        set { cgfs = value; }
    }
    #endregion
}
