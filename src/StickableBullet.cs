/*
 * Bullet that clears its sticky component and turns it on when spawned, and clears and turns it
 * off when despawned.
 */
using UnityEngine;

public class StickableBullet : Bullet
{
    public StickyStickStuck.SSS sss;

    public override void OnDespawned()
    {
        base.OnDespawned();

        sss.CleanUp();
        sss.Enable = false;
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        sss.CleanUp();
        sss.Enable = true;
    }
}
