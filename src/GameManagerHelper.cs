/*
 * Component with no fields and empty Start and Update methods, so attaching it adds no behavior.
 */
using RalnoVex;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Cinemachine;

public class GameManagerHelper : MonoBehaviour
{
    #region VARIABLES

    #endregion

    #region METHODS
    private void Start()
    {
        
    }
    private void Update()
    {
        
    }
    #endregion
}
