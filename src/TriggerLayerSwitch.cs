/*
 * Moves a collider's GameObject from one layer to another when it enters or leaves this trigger,
 * with each direction switched on separately. Layers are found by the names of the GravityLayers
 * values, so those names must match layers in the project.
 */
using UnityEngine;

public class TriggerLayerSwitch : MonoBehaviour
{
    [SerializeField]
    private bool checkOnTriggerEnter;
    [SerializeField]
    private bool checkOnTriggerExit;

    /// <summary>
    /// Only objects already on this layer are moved, and the same pair of layers is used for enter
    /// and for exit.
    /// </summary>
    [SerializeField]
    private GameManager.GravityLayers checkLayer;
    [SerializeField]
    private GameManager.GravityLayers exitLayer;

    #region Getters/Setters

    public bool CheckOnTriggerEnter
    {
        set
        {
            checkOnTriggerEnter = value;
        }

        get
        {
            return checkOnTriggerEnter;
        }
    }


    public bool CheckOnTriggerExit
    {
        set
        {
            checkOnTriggerExit = value;
        }

        get
        {
            return checkOnTriggerExit;
        }
    }


    public GameManager.GravityLayers CheckLayer
    {
        set
        {
            checkLayer = value;
        }

        get
        {
            return checkLayer;
        }
    }


    public GameManager.GravityLayers ExitLayer
    {
        set
        {
            exitLayer = value;
        }

        get
        {
            return exitLayer;
        }
    }

    #endregion

    private void OnTriggerEnter(Collider other)
    {
        if(CheckOnTriggerEnter)
        {
            // NameToLayer returns -1 for a name with no matching layer. In that case no object's
            // layer can match, and nothing is moved.
            if(other.gameObject.layer == LayerMask.NameToLayer(checkLayer.ToString()))
            {
                // Only the collider's own GameObject changes layer; its children keep theirs.
                other.gameObject.layer = LayerMask.NameToLayer(ExitLayer.ToString());
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (CheckOnTriggerExit)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(checkLayer.ToString()))
            {
                other.gameObject.layer = LayerMask.NameToLayer(ExitLayer.ToString());
            }
        }
    }
}
