/*
 * Takes over a Cinemachine virtual camera while a collider on an allowed layer is inside this
 * trigger. The first such collider raises the camera's priority, can become its Follow and LookAt
 * target and can change the time scale through GameManager. When that collider exits, or its
 * target is disabled or destroyed, the values cached in Start are put back. All switching goes
 * through the Found setter, which calls SetupCamera from the old value, so SetFocusTarget has to
 * run before Found is set. Removal happens at once or after unfocusDelay through Invoke, and
 * isRemoving blocks new entries and duplicate invokes until Removal runs.
 */
using Cinemachine;
using UnityEngine;

public class CMVolumeFocus : MonoBehaviour
{
	[Header("Camera Properties")]
    public CinemachineVirtualCamera volumeCamera;

    /// <summary>
    /// Priority given to volumeCamera while something is inside; Cinemachine makes the
    /// highest-priority camera live, so this only takes over if it beats the other active cameras.
    /// </summary>
    public int triggerPriority = 10;
    /// <summary>
    /// -1 sets every bit, so by default a collider on any layer passes ValidateObject.
    /// </summary>
    public LayerMask layerMask = -1;

    /// <summary>
    /// Seconds to wait before restoring the camera; 0 restores within the same call.
    /// </summary>
    public float unfocusDelay = 0;
    public bool unfocusOnExit = true;

    public bool useFollow;
    public bool useLookAt;
    /// <summary>
    /// When set, entering applies newTimescale and restoring sets the time scale to 1, not to
    /// whatever it was before entry.
    /// </summary>
    public bool useTimescale;
    public float newTimescale = 0.25f;

    /// <summary>
    /// True from the moment a delayed removal is queued until Removal runs.
    /// </summary>
    private bool isRemoving;

    /// <summary>
    /// Chosen by SetFocusTarget just before Found is set, and kept after removal until the next
    /// entry replaces it.
    /// </summary>
    private Transform focusTarget;

    // ### Start Camera Properties
    private int startPriority;
    private Transform startFollow;
    private Transform startLookAt;
    // ### End Camera Properties

    private Collider found;
    /// <summary>
    /// The setter decides from the old value, not the new one. If nothing was found before, the
    /// trigger camera is set up; otherwise the start values come back, also when the one found has
    /// been destroyed since. Setting null while empty therefore triggers again.
    /// </summary>
    public Collider Found
	{
		get { return found; }
		set 
		{
            bool isNewFound = false;

			if (ReferenceEquals(found, null))
			{
                isNewFound = true;
            }

            SetupCamera(isNewFound);

            found = value; 
		}
	}

    void Start()
    {
        if (volumeCamera == null)
        {
            return;
        }

        // Cached once; every restore writes these back, so changes other code makes to the camera
        // after Start are overwritten on exit.
        startPriority = volumeCamera.Priority;
        startFollow = volumeCamera.Follow;
        startLookAt = volumeCamera.LookAt;
    }

    void Update()
    {
        if (volumeCamera == null)
        {
            return;
        }

        // ReferenceEquals bypasses Unity's overloaded ==, so a held collider that was destroyed
        // still passes here and is handled below; only a true null, before any entry or after
        // Removal, stops.
        if (ReferenceEquals(Found, null))
        {
            return;
        }

        // A target that was never set is skipped; a destroyed one is not a true null and is caught
        // by Unity's == below.
        if (ReferenceEquals(focusTarget, null))
        {
            return;
        }

        // A disabled or destroyed target counts as leaving. isRemoving keeps a delayed removal from
        // being queued every frame.
        if(Found == null || focusTarget == null || !focusTarget.gameObject.activeInHierarchy)
		{
            if(unfocusDelay == 0)
			{
                Removal();
			}
            else
			{
                if(!isRemoving)
				{
                    isRemoving = true;
                    // Invoke finds the method by its name string, so renaming Removal stops
                    // delayed restores without any error at build time.
                    Invoke("Removal", unfocusDelay);
                }
            }
        }
    }

	#region Trigger Methods

    void OnTriggerEnter(Collider other)
    {
        if (volumeCamera == null)
        {
            return;
        }

        if (!ValidateObject(other))
        {
            return;
        }

        // During a pending delayed removal, new entries are ignored so the restore cannot be
        // undone; so are they while a destroyed one awaits its removal in Update.
        if(isRemoving)
		{
            return;
		}

        // Only the first valid collider is tracked. SetFocusTarget runs before Found is assigned
        // because the setter's SetupCamera reads focusTarget.
        if (ReferenceEquals(Found, null))
        {
            SetFocusTarget(other);
            Found = other;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (volumeCamera == null)
        {
            return;
        }

        // With this off, only a disabled or destroyed target, checked in Update, ends the focus.
        if (!unfocusOnExit)
        {
            return;
        }

        if(isRemoving)
		{
            return;
		}

        // Unity's == treats a destroyed collider as null here, so that case is left to Update.
        if (Found != null)
        {
            // Another collider leaving does not end the focus, even one belonging to the same
            // unit.
            if (Found == other)
            {
                if (unfocusDelay == 0)
                {
                    Removal();
                }
                else
                {
                    if (!isRemoving)
                    {
                        isRemoving = true;
                        Invoke("Removal", unfocusDelay);
                    }
                }
            }
        }
    }
    #endregion

    #region Private Methods
    private bool ValidateObject(Collider other)
    {
        // Example: a collider on layer 8 gives 1 << 8 = 256, which passes only if bit 8 is set in
        // layerMask.
        if (((1 << other.gameObject.layer) & layerMask) != 0)
        {
            return true;
        }

        return false;
    }

    private void SetFocusTarget(Collider other)
    {
        // For a unit part with a unit, the whole unit's transform is focused instead of the
        // collider's own.
        UnitPart unitPart = other.gameObject.GetComponent<UnitPart>();

        if (unitPart != null)
        {
            if (unitPart.unit == null)
            {
                if (other != null)
                {
                    focusTarget = other.transform;
                }
                else
                {
                    focusTarget = null;
                }
            }
            else
            {
                if (other != null)
                {
                    focusTarget = unitPart.unit.transform;
                }
                else
                {
                    focusTarget = null;
                }
            }
        }
        else
        {
            if (other != null)
            {
                focusTarget = other.transform;
            }
            else
            {
                focusTarget = null;
            }
        }
    }

    private void SetupCamera(bool triggerCamera)
	{
        if (triggerCamera)
        {
            volumeCamera.Priority = triggerPriority;

            // Follow and LookAt change only when chosen; otherwise the camera keeps its current
            // targets while its priority is raised.
            if (useFollow)
            {
                volumeCamera.Follow = focusTarget;
            }
            if (useLookAt)
            {
                volumeCamera.LookAt = focusTarget;
            }

            if (useTimescale)
            {
                GameManager.Instance.SetTimeScale(newTimescale);
            }
        }
        else
        {
            // Restores the values cached in Start, overwriting any change made to the camera while
            // it was focused.
            volumeCamera.Priority = startPriority;
            volumeCamera.Follow = startFollow;
            volumeCamera.LookAt = startLookAt;

            if (useTimescale)
            {
                GameManager.Instance.SetTimeScale(1);
            }
        }
    }

    private void Removal()
    {
        // Goes through the setter: with a collider held, this runs SetupCamera(false) and restores
        // the camera.
        Found = null;

        // Reopens the volume to new entries and lets a later exit queue a removal again.
        isRemoving = false;
    }
    #endregion
}
