/*
 * Fades one entry of the gameplay camera target group in or out by ramping its weight each frame,
 * then removes itself. Update finds the entry whose target is TargetTransform and raises its
 * weight toward 1 for Add or lowers it toward 0 for Remove. When the fade ends it destroys this
 * component, or its whole game object when DestroyAfterRemove is set. If the SpawnablePrefab
 * matching TargetTransform despawns first, the handler spawns a ghost at the last despawn position
 * and points the group entry at it, so the fade can go on without the real object.
 */
using Cinemachine;
using RalnoVex;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CMGroupTargetTranslation : MonoBehaviour
{
    public enum TranslationType
    {
        Add,
        Remove
    }
    /// <summary>
    /// The transform whose group entry is faded; Update does nothing while it is null.
    /// </summary>
    [SerializeField] private Transform targetTransform = default;
    [SerializeField] private TranslationType translationType = default;
    [SerializeField] private bool destroyAfterRemove = default;
    private bool addFinished = default;
    private bool removeFinished = default;
    public Transform TargetTransform { get { return targetTransform; } set { targetTransform = value; } }
    public TranslationType _translationType { get { return translationType; } set { translationType = value; } }
    public bool DestroyAfterRemove { get { return destroyAfterRemove; } set { destroyAfterRemove = value; } }
    private void Awake()
    {

    }
    private void OnDestroy()
    {
        // Unsubscribes the despawn handler, whether only this component or the whole object is
        // being destroyed.
        SpawnablePrefab.OnDespawn -= SpawnablePrefab_OnDespawn;
    }
    public void SpawnablePrefab_OnDespawn(SpawnablePrefab spawnablePrefab)
    {
        // The addFinished and removeFinished flags stop a ghost being spawned after a fade already
        // finished in this frame.
        if (spawnablePrefab.transform == TargetTransform && addFinished == false && removeFinished == false)
        {
            //Get New Transform Index From Previous Position, Before This Transform Is Destroyed.
            int targetIndex = GetTargetIndex();
            //Spawn Simulated Transform On This Object Old Position, A Target Should Not Be Destroyed Until It Fades Out.
            if (targetIndex != -1)
            {
                // The ghost's own CMGroupTargetTranslation takes over the fade, with its target
                // set to itself so its Update finds the entry repointed below.
                GameObject ghost = Instantiate(CMGameplayManager.Instance.targetGhost);
                ghost.GetComponent<CMGroupTargetTranslation>().TargetTransform = ghost.transform;
                ghost.transform.position = spawnablePrefab.LastPositionDespawn;
                //After Setting Correct Starting Position, Update Target To Fade To New Position.
                CMGameplayManager.Instance.gameplayTargetGroup.m_Targets[targetIndex].target = ghost.transform;
            }

            // Either way this component stops handling despawns; with DestroyAfterRemove the game
            // object carrying it goes too.
            if (DestroyAfterRemove)
            {
                Destroy(gameObject);
                return;
            }

            Destroy(this);
        }
    }
    public void Update()
    {
        if (TargetTransform == null) { return; }
        if (CMGameplayManager.Instance == null) { return; }
        if (CMGameplayManager.Instance.gameplayTargetGroup == null) { return; }
        if (CMGameplayManager.Instance.gameplayTargetGroup.m_Targets == null) { return; }

        int targetIndex = GetTargetIndex();

        if (targetIndex != -1)
        {
            switch (_translationType)
            {
                case TranslationType.Add:
                    // The weight can overshoot 1 by up to one frame's step; the next frame clamps
                    // it back to exactly 1 before finishing.
                    if (CMGameplayManager.Instance.gameplayTargetGroup.m_Targets[targetIndex].weight >= 1f)
                    {
                        CMGameplayManager.Instance.gameplayTargetGroup.m_Targets[targetIndex].weight = 1f;
                        addFinished = true;
                        if (DestroyAfterRemove)
                        {
                            Destroy(gameObject);
                            return;
                        }
                        Destroy(this);
                    }
                    else
                    {
                        // Weight grows by addTransitionSpeed per second; for example, at speed 2
                        // and 60 frames per second it rises about 0.033 a frame, reaching 1 from 0
                        // in about 30 frames.
                        CMGameplayManager.Instance.gameplayTargetGroup.m_Targets[targetIndex].weight += Time.deltaTime * CMGameplayManager.Instance.addTransitionSpeed;
                    }
                    break;
                case TranslationType.Remove:
                    // A negative overshoot is clamped to 0; the filter then rebuilds the array
                    // without every entry whose target is TargetTransform, not just the one at
                    // targetIndex.
                    if (CMGameplayManager.Instance.gameplayTargetGroup.m_Targets[targetIndex].weight <= 0f)
                    {
                        CMGameplayManager.Instance.gameplayTargetGroup.m_Targets[targetIndex].weight = 0f;
                        //New Weight Has Reached Zero, So Update List To Remove It.
                        CMGameplayManager.Instance.gameplayTargetGroup.m_Targets = CMGameplayManager.Instance.gameplayTargetGroup.m_Targets.Where(val => val.target != TargetTransform).ToArray(); //this removes the entry
                        removeFinished = true;
                        if (DestroyAfterRemove)
                        {
                            Destroy(gameObject);
                            return;
                        }
                        Destroy(this);
                    }
                    else
                    {
                        CMGameplayManager.Instance.gameplayTargetGroup.m_Targets[targetIndex].weight -= Time.deltaTime * CMGameplayManager.Instance.removeTransitionSpeed;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Linear search for the first entry targeting TargetTransform, or -1 if none does; then Update
    /// leaves the group untouched and searches again next frame, and the despawn handler skips the
    /// ghost.
    /// </summary>
    private int GetTargetIndex()
    {
        int index = -1;

        for (int i = 0; i < CMGameplayManager.Instance.gameplayTargetGroup.m_Targets.Length; i++)
        {
            if (CMGameplayManager.Instance.gameplayTargetGroup.m_Targets[i].target == TargetTransform)
            {
                index = i;
                break;
            }
        }

        return index;
    }
}
