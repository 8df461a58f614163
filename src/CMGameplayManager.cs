/*
 * Keeps a Cinemachine target group and two virtual cameras in step with a list of focus
 * transforms. Adding or removing a focus transform follows the same order: update the target group
 * through SyncTargetGroup, change the list, then call SyncCameraState. SyncCameraState raises the
 * gameplay camera when the list is non-empty and the default camera when it is empty. The group
 * never drops entries here; joining and leaving are handed to CMGroupTargetTranslation components
 * attached to each target. Awake sets Instance, subscribes to the despawn event and empties the
 * group, and OnDestroy undoes the subscription.
 */
using UnityEngine;
using Cinemachine;
using RalnoVex;
using System.Collections.Generic;
using System.Linq;

public class CMGameplayManager : MonoBehaviour
{
    public enum TimelineState { Idle = 1, Gameplay = 2 }

    /// <summary>
    /// Set in Awake without a check, so the most recently awakened manager wins; null until any
    /// Awake has run.
    /// </summary>
    protected static CMGameplayManager instance;
    public static CMGameplayManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Written only by SyncCameraState and shown in the inspector for viewing.
    /// </summary>
    [SerializeField] [ReadOnly]
    private TimelineState state;

    /// <summary>
    /// Holds each focused transform at most once, because AddFocusTransform checks Contains first;
    /// only its count decides which camera gets priority.
    /// </summary>
    [SerializeField] [ReadOnly]
    public List<Transform> focusTransforms;

    [Header("Requirements")]
    public CinemachineVirtualCamera gameplayCameraDefault;
    public CinemachineVirtualCamera gameplayCamera;
    public CinemachineTargetGroup gameplayTargetGroup;

    [Header("Prefabs")]
    public GameObject targetGhost;

    [Header("Target Group Properties")]
    public float addTransitionSpeed = 1f;
    public float removeTransitionSpeed = 0.25f;

    [Header("PostProcessing DepthOfField Properties")]
    public bool useDepthOfField = true;
    public float aperture = 0.5f;
    public bool useCameraFov = true;
    public float focalLength = 60f;

    public TimelineState _state
    {
        get { return state; }
        set { state = value; }
    }

    /// <summary>
    /// Acts only on despawned transforms still in the focus list, running the same
    /// group-then-list-then-camera sequence as RemoveFocusTransform.
    /// </summary>
    private void AssetPrefabManager_OnDespawnedAsset(Transform obj)
    {
        if (CheckIfExistsInFocusTransforms(obj))
        {
            SyncTargetGroup(obj, false);

            focusTransforms.Remove(obj);
            SyncCameraState();
        }
    }

    private void Awake()
    {
        instance = this;
        // The event is static, so the matching unsubscribe in OnDestroy stops a destroyed manager
        // from still being called.
        AssetPrefabManager.OnDespawnedAsset += AssetPrefabManager_OnDespawnedAsset; 
        // Drops any targets assigned in the inspector so the group starts as an empty array rather
        // than null.
        ClearTargetGroup(gameplayTargetGroup);
    }

    private void OnDestroy()
    {
        AssetPrefabManager.OnDespawnedAsset -= AssetPrefabManager_OnDespawnedAsset;
        ClearTargetGroup(gameplayTargetGroup);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Applies priorities for the initial list, so an empty list starts with the default camera
        // live and the state Idle.
        SyncCameraState();
    }

    private void SyncCameraState()
    {
        // Once the game state is Winner, priorities and state stay as they were even though the
        // list and group keep changing.
        if (GameManager.Instance._gameState == GameManager.GameState.Winner)
        {
            return;
        }

        // Example: one focus transform gives the gameplay camera priority 10 over the default's 0,
        // and Cinemachine shows the higher-priority camera; emptying the list swaps the numbers
        // back.
        if (focusTransforms.Count > 0)
        {
            gameplayCameraDefault.Priority = 0;
            gameplayCamera.Priority = 10;
            _state = TimelineState.Gameplay;
            return;
        }

        _state = TimelineState.Idle;
        gameplayCamera.Priority = 0;
        gameplayCameraDefault.Priority = 10;
    }

    public void AddFocusTransform(Transform trans)
    {
        // Repeated adds of the same transform do nothing, so this path never gives it a second
        // group entry or component.
        if (!focusTransforms.Contains(trans))
        {
            SyncTargetGroup(trans, true);

            focusTransforms.Add(trans);
            SyncCameraState();
        }
    }

    public void RemoveFocusTransform(Transform trans)
    {
        if (focusTransforms.Contains(trans))
        {
            SyncTargetGroup(trans, false);

            focusTransforms.Remove(trans);
            SyncCameraState();
        }
    }

    public void SyncTargetGroup(Transform target, bool isAdding)
    {
        if (isAdding)
        {
            AddTargetGroupItem(gameplayTargetGroup, target);
        }
        else
        {
            RemoveTargetGroupItem(gameplayTargetGroup, target);
        }
    }

    /// <summary>
    /// Linear search by equality; a null list counts as not found instead of throwing.
    /// </summary>
    private bool CheckIfExistsInFocusTransforms(Transform checkTransform)
    {
        if (focusTransforms == null)
        {
            return false;
        }

        for (int i = 0; i < focusTransforms.Count; i++)
        {
            if (focusTransforms[i] == checkTransform)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// New targets start at weight 0 and get a CMGroupTargetTranslation component set to Add, which
    /// is registered on SpawnablePrefab.OnDespawn. A null m_Targets is treated as empty. A target
    /// still fading out keeps its entry, and its components fade it back in from its weight.
    /// </summary>
    private void AddTargetGroupItem(CinemachineTargetGroup gameplayTargetGroup, Transform add)
    {
        if (add == null)
        {
            return;
        }

        if (gameplayTargetGroup.m_Targets != null && gameplayTargetGroup.m_Targets.Any(t => t.target == add))
        {
            foreach (CMGroupTargetTranslation fading in add.gameObject.GetComponents<CMGroupTargetTranslation>())
                fading._translationType = CMGroupTargetTranslation.TranslationType.Add;
            return;
        }

        CinemachineTargetGroup.Target target = default;
        target.target = add;
        target.weight = 0f;
        target.radius = 0.5f;

        // Builds a new array with the target appended at the end, since m_Targets is an array and
        // cannot grow in place.
        gameplayTargetGroup.m_Targets = (gameplayTargetGroup.m_Targets?? Enumerable.Empty<CinemachineTargetGroup.Target>()).Concat( new CinemachineTargetGroup.Target[] { target }).ToArray();

        // The entry was just appended, so this search always finds it and attaches exactly one Add
        // component.
        for (int i = 0; i < gameplayTargetGroup.m_Targets.Length; i++)
        {
            if (gameplayTargetGroup.m_Targets[i].target == add)
            {
                CMGroupTargetTranslation targetTranslation = add.gameObject.AddComponent<CMGroupTargetTranslation>();
                SpawnablePrefab.OnDespawn += targetTranslation.SpawnablePrefab_OnDespawn;
                targetTranslation._translationType = CMGroupTargetTranslation.TranslationType.Add;
                targetTranslation.TargetTransform = add;
                break;
            }
        }
    }

    /// <summary>
    /// Nothing is removed from m_Targets here; a CMGroupTargetTranslation set to Remove is attached
    /// to the target instead. Each remove, and each add of a target not in the group,
    /// attaches another such component.
    /// </summary>
    private void RemoveTargetGroupItem(CinemachineTargetGroup gameplayTargetGroup, Transform remove)
    {
        if (remove == null)
        {
            return;
        }

        // A transform that is not in the group matches no entry and gets no component.
        for (int i = 0; i < gameplayTargetGroup.m_Targets.Length; i++)
        {
            if (gameplayTargetGroup.m_Targets[i].target == remove)
            {
                CMGroupTargetTranslation targetTranslation = remove.gameObject.AddComponent<CMGroupTargetTranslation>();
                SpawnablePrefab.OnDespawn += targetTranslation.SpawnablePrefab_OnDespawn;
                targetTranslation._translationType = CMGroupTargetTranslation.TranslationType.Remove;
                targetTranslation.TargetTransform = remove;
                break;
            }
        }
    }

    private void ClearTargetGroup(CinemachineTargetGroup gameplayTargetGroup)
    {
        // An empty array rather than null lets loops over m_Targets.Length run zero times.
        gameplayTargetGroup.m_Targets = new CinemachineTargetGroup.Target[0] { };
    }

    /// <summary>
    /// Rebuilds the group from a list: a null list leaves the group untouched, otherwise the group
    /// is emptied and each transform is re-added at weight 0 with a fresh Add component.
    /// </summary>
    private void CopyTargetGroup(CinemachineTargetGroup gameplayTargetGroup, List<Transform> transforms)
    {
        if (transforms == null)
        {
            return;
        }

        ClearTargetGroup(gameplayTargetGroup);
        for (int i = 0; i < transforms.Count; i++)
        {
            AddTargetGroupItem(gameplayTargetGroup, transforms[i]);
        }
    }
}
