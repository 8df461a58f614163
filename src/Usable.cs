using System;
using RalnoVex;
using UnityEngine;

/// <summary>
/// A spawnable a unit uses while holding it. Use is called on every frame the use input holds the
/// item; at the end of each such frame the item runs IsUsing, and on the first frame without a Use
/// it runs NotUsing once.
/// </summary>
public class Usable : SpawnablePrefab
{
    #region Events

    public static event Action<Usable> OnIsUsingEvent;
    public static void IsUsingEvent(Usable usable)
    {
        if (OnIsUsingEvent != null)
            OnIsUsingEvent(usable);
    }

    public static event Action<Usable> OnNotUsingEvent;
    public static void NotUsingEvent(Usable usable)
    {
        if (OnNotUsingEvent != null)
            OnNotUsingEvent(usable);
    }

    #endregion

    /// <summary>
    /// Uses or rounds left; 0 marks the item as empty. Each spawn starts with the value it had in
    /// Awake.
    /// </summary>
    [SerializeField][Header("Usable Properties")]
    private int usableTimes = 1;
    public int UsableTimes { get { return usableTimes; } set { usableTimes = value; } }

    private int startUsableTimes;
    private bool usedThisFrame;
    private bool isUsing;

    public override void Awake()
    {
        base.Awake();

        startUsableTimes = usableTimes;
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        UsableTimes = startUsableTimes;
    }

    /// <summary>
    /// Marks the item as used this frame; two hands using it in one frame count once.
    /// </summary>
    public void Use()
    {
        usedThisFrame = true;
    }

    /// <summary>
    /// Runs after every Update, so the use-hand handlers of the frame have all run before the using
    /// events go out.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (usedThisFrame)
        {
            isUsing = true;
            IsUsing();
        }
        else if (isUsing)
        {
            isUsing = false;
            NotUsing();
        }

        usedThisFrame = false;
    }

    public virtual void IsUsing()
    {
        IsUsingEvent(this);
    }

    public virtual void NotUsing()
    {
        NotUsingEvent(this);
    }
}
