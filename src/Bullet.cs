/*
 * Adds trail and gravity-force handling to a pooled projectile. On spawn it turns the gravity
 * force on and restarts the trail, on a hit it turns both off, and each frame it scales the trail
 * width by the object's scale.
 */
using UnityEngine;

public class Bullet : Projectile
{
    [Header("Bullet Components")]
    public CircularGravityForce.CGF cgf;
    [ReadOnly] public TrailRenderer trailRenderer;

    private float trailRendererTime;
    private float startWidth;

    public override void Awake()
    {
        base.Awake();

        trailRenderer = GetComponent<TrailRenderer>();
        if(trailRenderer != null)
        {
            // Cached so ResetTrails can restore the inspector trail length after zeroing it for a
            // frame.
            trailRendererTime = trailRenderer.time;
            startWidth = trailRenderer.widthMultiplier;
        }
        
    }

    public override void Update()
    {
        base.Update();

        // Example: startWidth 0.2 at scale (1,1,1) gives magnitude about 1.732, so the width is
        // about 0.35, not 0.2.
        if (trailRenderer != null) trailRenderer.widthMultiplier = startWidth * transform.localScale.magnitude;
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        if (trailRenderer != null) trailRenderer.enabled = false;
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        if (cgf != null)
        {
            cgf.Enable = true;
        }

        
        StartCoroutine(ResetTrails());
    }

    public override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);

        if (cgf != null)
        {
            cgf.Enable = false;
        }

        if (trailRenderer != null) trailRenderer.enabled = false;
    }

    System.Collections.IEnumerator ResetTrails()
    {
        if (trailRenderer != null)
        {
            trailRenderer.enabled = true;
            // With time 0 the trail keeps no old points, so no streak is drawn from the pooled
            // object's previous position; the cached time returns once the frame ends.
            trailRenderer.time = 0f;
        }

        yield return new WaitForEndOfFrame();

        if (trailRenderer != null) trailRenderer.time = trailRendererTime;
    }
}
