/*
 * A pooled decal that takes its color from the spawning config and, on its first frame, reparents
 * itself under a fixed ancestor of that config. Awake finds the indices of the "Albedo" and
 * "Emission" projection properties and picks a random offset. The spawn event writes Color1 into
 * those properties and stores the config. OnSpawned hides the object at zero scale and clears
 * parentSet, so the next Update reparents and rescales it. Update therefore relies on the spawn
 * event having stored the config first.
 */
using UnityEngine;
using RalnoVex;
using LlockhamIndustries.Decals;

public class DecalEffect : SpawnablePrefab
{
    [SerializeField] private Transform decalTransform;
    [SerializeField] private ProjectionRenderer decal;

    [SerializeField] private bool setAlbedoColor;
    [SerializeField] private bool setEmissionColor;
    [SerializeField]
    [Header("Randomized Settings")]
    private Vector2[] randomOffsets;

    public Transform DecalTransform { get => decalTransform; set => decalTransform = value; }
    public ProjectionRenderer _decal { get => decal; set => decal = value; }
    public bool SetAlbedoColor { get => setAlbedoColor; set => setAlbedoColor = value; }
    public bool SetEmissionColor { get => setEmissionColor; set => setEmissionColor = value; }
    public Vector2[] RandomOffsets { get => randomOffsets; set => randomOffsets = value; }

    /// <summary>
    /// -1 means no property of that name was found; an index is used only when the matching Set
    /// flag is true.
    /// </summary>
    int albedoIndex = -1;
    int emissionIndex = -1;

    public override void Awake()
    {
        base.Awake();

        for (int i = 0; i < _decal.Properties.Length; i++)
        {
            if(_decal.Properties[i].name == "Albedo")
            {
                albedoIndex = i;
                break;
            }
        }

        for (int i = 0; i < _decal.Properties.Length; i++)
        {
            if (_decal.Properties[i].name == "Emission")
            {
                emissionIndex = i;
                break;
            }
        }

        if (RandomOffsets != null && RandomOffsets.Length > 0)
        {
            // The offset is chosen once per instance in Awake, so a reused pooled decal keeps the
            // same offset.
            _decal.Offset = RandomOffsets[UnityEngine.Random.Range(0, RandomOffsets.Length)];
        }
    }

    private SpawnablePrefabConfig spawnablePrefabConfig;
    public override void OnSpawnFromPrefabConfigEvent(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        base.OnSpawnFromPrefabConfigEvent(spawnablePrefabConfig);

        // The event reaches every instance, so only the instance that was just spawned reacts.
        if(spawnablePrefabConfig.LastSpawned == transform)
        {
            if(_decal != null)
            {
                if(SetAlbedoColor)
                {
                    _decal.Properties[albedoIndex].color = spawnablePrefabConfig.advancedOptions.Color1;
                    decal.UpdateProjection();
                }

                if (SetEmissionColor)
                {
                    _decal.Properties[emissionIndex].color = spawnablePrefabConfig.advancedOptions.Color1;
                    decal.UpdateProjection();
                }
            }
            
            // Kept for Update, which walks up from this config's transform to find the new parent.
            this.spawnablePrefabConfig = spawnablePrefabConfig;
        }
    }

    private Vector3 startDecalTransformScale;
    public override void Start()
    {
        base.Start();
        // Captured before any reparenting, so this is the prefab's own decal scale.
        startDecalTransformScale = DecalTransform.localScale;
    }

    public override void OnSpawned()
    {
        base.OnSpawned();
        // Zero scale hides the decal until Update has reparented and rescaled it.
        transform.localScale = Vector3.zero;
        parentSet = false;
    }

    bool parentSet;
    public override void Update()
    {
        base.Update();

        if(!parentSet)
        {
            // The parent is the great-grandparent of the config's transform.
            Transform parentTransform = spawnablePrefabConfig.transform.parent.parent.parent;
            transform.parent = parentTransform;

            // Dividing by the parent's world scale cancels it, so the decal keeps its original
            // size in the world. For example, a start scale of (1,1,1) under a parent with
            // lossyScale (2,2,2) gives a local scale of (0.5,0.5,0.5).
            Vector3 transformScale = new Vector3(startDecalTransformScale.x / parentTransform.lossyScale.x, startDecalTransformScale.y / parentTransform.lossyScale.y, startDecalTransformScale.z / parentTransform.lossyScale.z);
          
            // A zero parent scale on an axis with a positive start scale divides to infinity; in
            // that case the decal falls back to unit scale.
            if (transformScale.x == Mathf.Infinity || transformScale.y == Mathf.Infinity || transformScale.z == Mathf.Infinity)
            {
                DecalTransform.localScale = Vector3.one;
            }
            else
            {
                DecalTransform.localScale = transformScale;               
            }

            transform.localScale = Vector3.one;
            parentSet = true;
        }
    }
}
