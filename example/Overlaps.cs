// Example host: the physics engine's trigger stays. While the host says an object is inside a trigger
// (from enter until exit), OnTriggerStay goes to both every physics step, after the scene's own
// FixedUpdates, as the engine sends it.
using System.Collections.Generic;
using UnityEngine;

public class Overlaps : MonoBehaviour
{
    static readonly List<(GameObject Other, GameObject Trigger)> inside = new List<(GameObject, GameObject)>();

    /// <summary>
    /// The last root of a scene, so its FixedUpdate comes after those of the scene's objects.
    /// </summary>
    public static void AddToScene()
    {
        Build.Add<Overlaps>(Build.Root("Physics"));
    }

    public static void Enter(GameObject other, GameObject trigger)
    {
        if (!inside.Contains((other, trigger)))
            inside.Add((other, trigger));
        EngineHost.TriggerEnter(other, trigger);
    }

    public static void Exit(GameObject other, GameObject trigger)
    {
        inside.Remove((other, trigger));
        EngineHost.TriggerExit(other, trigger);
    }

    public static void Clear()
    {
        inside.Clear();
    }

    private void FixedUpdate()
    {
        // An object switched off or gone stops overlapping without an exit, as in the engine.
        inside.RemoveAll(pair => pair.Other == null || pair.Trigger == null || !pair.Other.activeInHierarchy || !pair.Trigger.activeInHierarchy);
        foreach (var pair in inside.ToArray())
            EngineHost.TriggerStay(pair.Other, pair.Trigger);
    }
}
