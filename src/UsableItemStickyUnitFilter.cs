using RalnoVex;
using StickyStickStuck;
using UnityEngine;

/// <summary>
/// Keeps the sticky component from sticking to the unit that is using the target item.
/// </summary>
public class UsableItemStickyUnitFilter : MonoBehaviour
{
    public Usable targetUsable;

    public SSS targetSSS;

    bool used;

    private Unit foundUnit;

    private void Start()
    {
        Usable.OnIsUsingEvent += Usable_OnIsUsingEvent;
        Usable.OnNotUsingEvent += Usable_OnNotUsingEvent;
        UnitManager.OnUnitUseHand += UnitManager_OnUnitUseHand;
    }

    private void OnDestroy()
    {
        Usable.OnIsUsingEvent -= Usable_OnIsUsingEvent;
        Usable.OnNotUsingEvent -= Usable_OnNotUsingEvent;
        UnitManager.OnUnitUseHand -= UnitManager_OnUnitUseHand;
    }

    #region GENERAL

    /// <summary>
    /// Clearing on enable drops the rigidbodies of the unit that was filtered out before.
    /// </summary>
    private void OnEnable()
    {
        if (targetSSS == null)
        {
            return;
        }

        if (targetSSS._filterProperties._gameObjectFilter == null)
        {
            return;
        }

        targetSSS._filterProperties._gameObjectFilter.Clear();
    }

    #endregion

    #region USABLE EVENTS

    private void Usable_OnIsUsingEvent(Usable usable)
    {
        // foundUnit is set only by a use-hand event of the hand focusing the item, so a using event
        // may come with no unit known yet; the filter then waits for one.
        if (usable == targetUsable && !used && foundUnit != null)
        {
            // Each use filters out its own user only, replacing the last user's entries.
            targetSSS._filterProperties._gameObjectFilter.Clear();

            for (int i = 0; i < foundUnit.unitRigidbodys.Count; i++)
            {
                var filter = new SSS.FilterProperties.GameObjectFilter();

                filter._gameObject = foundUnit.unitRigidbodys[i].gameObject;

                filter._effectType = SSS.FilterProperties.EffectType.DontEffect;

                targetSSS._filterProperties._gameObjectFilter.Add(filter);
            }

            // used stops duplicate filter entries from being added while the item stays in use.
            used = true;
        }
    }

    private void Usable_OnNotUsingEvent(Usable usable)
    {
        if (usable == targetUsable && used)
        {
            used = false;
        }
    }

    #endregion

    private void UnitManager_OnUnitUseHand(Unit.Hand hand)
    {
        if (hand.FocusedUsableItem == targetUsable.gameObject)
        {
            foundUnit = hand._unitPart.unit;
        }
    }
}
