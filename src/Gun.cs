/*
 * Gives a usable weapon its parts, ammo and shots. On Start and on each spawn, SyncGunAccessories
 * shows one part per accessory group, either fixed by index or rerolled by chance. The chosen
 * barrel can replace the fired prefabs and shot sound, and the chosen clip refills UsableTimes.
 * IsUsing and NotUsing set the Animator's "Enable" and "Empty" flags. ShootGun spawns the shot
 * effects and spends one use. OnDespawned switches off the gravity forces and clears the animator
 * flags so a pooled gun starts idle.
 */
using CircularGravityForce;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class Gun : UsableItem
{
    #region Vars
    
    [Header("Gun Properties")]
    public GunAccessories gunAccessories;
    /// <summary>
    /// Overwritten by SyncGunAccessories with the chosen barrel's list when that list is non-null,
    /// so the inspector value holds only for guns without such a barrel.
    /// </summary>
    public List<RalnoVex.SpawnablePrefabConfig> firedPrefabs;

    [Header("Sounds")]
    public RalnoVex.SpawnableSoundConfig shotClip;
    public RalnoVex.SpawnableSoundConfig emptyClip;
    public RalnoVex.SpawnableSoundConfig reloadClip;

    [Header("Particles")]
    public ParticleSystem bulletShells;

    /// <summary>
    /// Gravity-force components that OnDespawned switches off; nothing in this class switches them
    /// on.
    /// </summary>
    public List<CGF> cgfs;

    private Animator anim;

    private Transform lastSpawned;
    #endregion

    public override void Awake()
    {
        base.Awake();

        anim = GetComponent<Animator>();
    }

    public override void Start()
    {
        base.Start();

        if (gunAccessories != null)
        {
            // Runs here and again in OnSpawned, so both a scene-placed gun and a pooled one get
            // their parts and clip capacity before first use.
            gunAccessories.SyncGunAccessories(this);
        }
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        foreach (CGF cgf in cgfs)
        {
            cgf.Enable = false;
        }

        anim.SetBool("Enable", false);
        anim.SetBool("Empty", false);
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        if (gunAccessories != null)
        {
            gunAccessories.SyncGunAccessories(this);
        }
    }

    public override void IsUsing()
    {
        base.IsUsing();

        // While the inherited despawn settings have both Dehydrate and DehydrateFlag set, the
        // animator and sounds are left untouched.
        if (_despawnSettings.Dehydrate && _despawnSettings.DehydrateFlag)
        {
            return;
        }

        // With uses left, the Animator's "Enable" flag is raised; with none, "Empty" is raised and
        // the empty sound may play instead.
        if (UsableTimes > 0)
        {
            anim.SetBool("Enable", true);
        }

        else
        {
            anim.SetBool("Empty", true);

            if (emptyClip != null)
            {
                // A new empty sound spawns only when none has spawned yet or the last one has
                // stopped playing, so holding the trigger on an empty gun plays one click at a
                // time rather than stacking them.
                if (emptyClip.LastSpawned == null)
                {
                    emptyClip.SpawnFromConfig();
                }

                else
                {
                    if (!emptyClip.LastSpawned.GetComponent<RalnoVex.SpawnableSound>().isPlaying())
                    {
                        emptyClip.SpawnFromConfig();
                    }
                }
            }
        }
    }

    public override void NotUsing()
    {
        base.NotUsing();

        if (_despawnSettings.Dehydrate && _despawnSettings.DehydrateFlag)
        {
            return;
        }

        anim.SetBool("Enable", false);
    }

    public void ShootGun()
    {
        if (UsableTimes > 0)
        {
            // Each configured prefab spawns once per shot; after a barrel sync these are the
            // barrel's prefabs.
            for (int i = 0; i < firedPrefabs.Count; i++)
            {
                firedPrefabs[i].Spawn();
            }

            if (bulletShells != null)
            {
                bulletShells.Play();
            }

            if (shotClip != null)
            {
                shotClip.SpawnFromConfig();
            }

            // ShootGun does nothing at zero uses, so this decrement never takes UsableTimes below
            // zero; for example, a 3-round clip allows three shots.
            UsableTimes -= 1;
        }
    }

    public void ReloadGun()
    {
        // Only the reload sound plays, and only while uses remain; UsableTimes is not changed
        // here.
        if (UsableTimes > 0)
        {
            reloadClip.SpawnFromConfig();
        }
    }

    [System.Serializable]
    public class GunAccessories
    {
        [Header("Barrel Properties")]
        public Barrel[] barrels;

        /// <summary>
        /// Percent chance of rerolling barrelIndex on each sync: 0 never rerolls and 100 always
        /// does.
        /// </summary>
        [Range(0, 100)]
        public int randomBarrel = 0;

        /// <summary>
        /// Kept between syncs, so when no reroll happens the last chosen barrel stays; an index
        /// outside the array hides every barrel.
        /// </summary>
        public int barrelIndex = 0;

        [Header("Sight Properties")]
        public Attachment[] sights;

        [Range(0, 100)]
        public int randomSight = 0;

        public int sightIndex = 0;

        [Header("Attachment Properties")]
        public Attachment[] attachments;

        [Range(0, 100)]
        public int randomAttachment = 0;

        public int attachmentIndex = 0;

        [Header("Clip Properties")]
        public Clip[] clips;

        [Range(0, 100)]
        public float randomClip = 0;

        public int clipIndex = 0;

        [Header("Misc Properties")]
        public Attachment[] misc;

        [Range(0, 100)]
        public int randomMisc = 0;

        public int miscIndex = 0;

        /// <summary>
        /// Every group follows the same steps: skip it if null or empty, maybe reroll its index,
        /// then activate the chosen part and deactivate the rest. Null part transforms are skipped,
        /// but a barrel's prefab and sound overrides still apply without one.
        /// </summary>
        public void SyncGunAccessories(Gun gun)
        {
            #region BARRELS

            if (barrels != null && barrels.Length > 0)
            {
                // Random.Range(1, 100) on ints yields 1 to 99, so with randomBarrel at 50 the
                // reroll happens on rolls 1 to 50, which is 50 of 99 outcomes.
                if (randomBarrel >= UnityEngine.Random.Range(1, 100))
                {
                    // The int upper bound is exclusive, so the result is always a valid index, for
                    // example 0 to 2 for three barrels.
                    barrelIndex = UnityEngine.Random.Range(0, barrels.Length);
                }

                for (int i = 0; i < barrels.Length; i++)
                {
                    if (barrelIndex == i)
                    {
                        if (barrels[i].barrel != null)
                            barrels[i].barrel.gameObject.SetActive(true);

                        // The chosen barrel's prefabs and sound replace the gun's, and they stay
                        // in place after later syncs that pick a barrel without them.
                        if (barrels[i].firedPrefabs != null)
                            gun.firedPrefabs = barrels[i].firedPrefabs;

                        if (barrels[i].firedSound != null)
                            gun.shotClip = barrels[i].firedSound;
                    }
                    else
                    {
                        if (barrels[i].barrel != null)
                            barrels[i].barrel.gameObject.SetActive(false);
                    }
                }
            }

            #endregion

            #region SIGHTS

            if (sights != null && sights.Length > 0)
            {
                if (randomSight >= UnityEngine.Random.Range(1, 100))
                {
                    sightIndex = UnityEngine.Random.Range(0, sights.Length);
                }

                for (int i = 0; i < sights.Length; i++)
                {
                    if (sightIndex == i)
                    {
                        if (sights[i].attachment != null)
                            sights[i].attachment.gameObject.SetActive(true);
                    }
                    else
                    {
                        if (sights[i].attachment != null)
                            sights[i].attachment.gameObject.SetActive(false);
                    }
                }
            }

            #endregion

            #region ATTACHMENTS

            if (attachments != null && attachments.Length > 0)
            {
                if (randomAttachment >= UnityEngine.Random.Range(1, 100))
                {
                    attachmentIndex = UnityEngine.Random.Range(0, attachments.Length);
                }

                for (int i = 0; i < attachments.Length; i++)
                {
                    if (attachmentIndex == i)
                    {
                        if (attachments[i].attachment != null)
                            attachments[i].attachment.gameObject.SetActive(true);
                    }
                    else
                    {
                        if (attachments[i].attachment != null)
                            attachments[i].attachment.gameObject.SetActive(false);
                    }
                }
            }

            #endregion

            #region CLIPS

            if (clips != null && clips.Length > 0)
            {
                if (randomClip >= UnityEngine.Random.Range(1, 100))
                {
                    clipIndex = UnityEngine.Random.Range(0, clips.Length);
                }

                for (int i = 0; i < clips.Length; i++)
                {
                    if (clipIndex == i)
                    {
                        if (clips[i].clip != null)
                        {
                            clips[i].clip.gameObject.SetActive(true);
                            // Capacity refills UsableTimes on every sync, but only when the chosen
                            // clip has a transform; for example, a capacity-30 clip gives 30 shots
                            // after each spawn.
                            gun.UsableTimes = clips[i].capacity;
                        }
                    }
                    else
                    {
                        if (clips[i].clip != null)
                            clips[i].clip.gameObject.SetActive(false);
                    }
                }
            }

            #endregion

            #region MISC

            if (misc != null && misc.Length > 0)
            {
                if (randomMisc >= UnityEngine.Random.Range(1, 100))
                {
                    miscIndex = UnityEngine.Random.Range(0, misc.Length);
                }

                for (int i = 0; i < misc.Length; i++)
                {
                    if (miscIndex == i)
                    {
                        if (misc[i].attachment != null)
                            misc[i].attachment.gameObject.SetActive(true);
                    }

                    else
                    {
                        if (misc[i].attachment != null)
                            misc[i].attachment.gameObject.SetActive(false);
                    }
                }
            }

            #endregion
        }

        #region Classes

        [System.Serializable]
        public class Barrel
        {
            public Transform barrel;

            public List<RalnoVex.SpawnablePrefabConfig> firedPrefabs;

            public RalnoVex.SpawnableSoundConfig firedSound;
        }

        [System.Serializable]
        public class Attachment
        {
            public Transform attachment;
        }

        [System.Serializable]
        public class Clip
        {
            public Transform clip;

            /// <summary>
            /// Written straight into UsableTimes when this clip is picked.
            /// </summary>
            public int capacity;
        }

        #endregion
    }
}
