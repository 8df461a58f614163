/*
 * Item that invokes its UnityEvent on the first use after each spawn and then zeroes UsableTimes;
 * the used flag, reset in OnSpawned, blocks repeat calls.
 */
using UnityEngine;
using UnityEngine.Events;

public class OneTimeUse : UsableItem
{
    [Header("OneTimeUse Properties")]
    public UnityEvent onUsedEvent;

    private bool used;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void OnDespawned()
    {
        base.OnDespawned();
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        used = false;
    }

    public override void IsUsing()
    {
        base.IsUsing();

        if (!used)
        {
            onUsedEvent.Invoke();

            // With zero uses, no hand can focus the item, and OnUnStick can start its despawn
            // timer.
            UsableTimes = 0;

            used = true;
        }
    }

    public override void NotUsing()
    {
        base.NotUsing();
    }
}
