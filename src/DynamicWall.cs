using static RalnoVex.CustomGrid;
using UnityEngine;

/// <summary>
/// classe relativa ai muri dinamici
/// </summary>
public class DynamicWall : MonoBehaviour
{
    /// <summary>    /// componente rendente il muro attraversabile dal giocatore a stati alterni    /// </summary>
    public Door toggleTransform;
    /// <summary>    /// componente collegato ad un interruttore a 2 stati    /// </summary>
    CustomColumn customColumn;
    Animator anim;

    /// <summary>    /// riferimento componente animatore    /// </summary>
    void Awake()
    {
        anim = GetComponent<Animator>();
    }
    /// <summary>    /// scollegamento dagli eventi    /// </summary>
    void OnDestroy()
    {
        DeRegEvents();
    }

    /// <summary>    /// collegamento ad un evento del nuovo componente passatogli    /// </summary>
    public void RegEvents(CustomColumn customColumn)
    {
        customColumn.OnValueChange += CustomColumn_OnValueChange;
        // This stored reference is what OnDestroy uses to unsubscribe.
        this.customColumn = customColumn;
    }

    /// <summary>    /// gestione dello scollegamento dagli eventi    /// </summary>
    public void DeRegEvents()
    {
        // Null until RegEvents has run, so there is no handler to remove.
        if (customColumn != null)
        {
            customColumn.OnValueChange -= CustomColumn_OnValueChange;
        }
    }

    /// <summary>    /// evento richiamato al cambiamento tra 2 stati    /// </summary>
    public void CustomColumn_OnValueChange(bool enable)
    {
        // The string must match a bool parameter name in the Animator controller, or SetBool has
        // no effect on the open and closed transitions.
        anim.SetBool("Enable", enable);
    }
}
