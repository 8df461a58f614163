// Example host: the project's assets (profiles, libraries, prefabs, placeholder art), made once and
// shared by every scene as assets are. EngineHost.Reset destroys assets, so they are made again then.
using System.Collections.Generic;
using CircularGravityForce;
using LlockhamIndustries.Decals;
using RalnoVex;
using StickyStickStuck;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.Playables;
using UnityEngine.Rendering.PostProcessing;
using static Build;

/// <summary>
/// Static holder of the project's assets. Every public property calls Ensure before returning its
/// field, so the first read of any one of them builds the whole set through Create. A later read,
/// made once the assets have been destroyed, builds them all again; no getter ever creates a single
/// asset on its own.
/// </summary>
public static class Assets
{
    #region Names

    /// <summary>
    /// Each name is both the asset name and the Library field of a prefab library (see Library).
    /// The SpawnablePrefabConfig and SpawnableSoundConfig entries below refer to libraries by these
    /// same strings, so changing a constant here changes every reference made in this class.
    /// </summary>
    public const string LibUnits = "Units";
    public const string LibAI = "AI";
    public const string LibItems = "Items";
    public const string LibProjectiles = "Projectiles";
    public const string LibResources = "Resources";
    public const string LibEffects = "Effects";
    public const string LibSounds = "Sounds";

    #endregion

    #region Assets

    /// <summary>
    /// Reading any property is enough to build everything. Callers never need to call a setup
    /// method first, and no property can return a field that Create has not filled.
    /// </summary>
    public static GameProfile GameProfile { get { Ensure(); return gameProfile; } }
    /// <summary>Player 1 to 4: the slot colours of the menu's avatars and the arena's bodies.</summary>
    public static UnitProfile[] PlayerProfiles { get { Ensure(); return playerProfiles; } }
    public static UnitProfile ZombieProfile { get { Ensure(); return zombieProfile; } }
    public static PhyMatInteractLibrary PhyMatLibrary { get { Ensure(); return phyMatLibrary; } }
    public static PhyMatInteractLibrary PaintLibrary { get { Ensure(); return paintLibrary; } }
    public static PhysicMaterial Metal { get { Ensure(); return metal; } }
    public static List<AssetPrefabLibrary> PrefabLibraries { get { Ensure(); return prefabLibraries; } }
    /// <summary>
    /// Index 2 is the items library only because CreateLibraries lists units, AI, items,
    /// projectiles, resources, effects in that order. Reordering that list silently changes what
    /// this returns.
    /// </summary>
    public static AssetPrefabLibrary ItemLibrary { get { Ensure(); return prefabLibraries[2]; } }
    public static List<AssetSoundLibrary> SoundLibraries { get { Ensure(); return soundLibraries; } }
    public static MusicLibrary MusicLibrary { get { Ensure(); return musicLibrary; } }
    public static SurvivalProfile SurvivalProfile { get { Ensure(); return survivalProfile; } }
    public static CustomGrid GridMaster { get { Ensure(); return gridMaster; } }
    public static CustomGrid[] GridLayouts { get { Ensure(); return gridLayouts; } }
    public static PostProcessProfile PostProfile { get { Ensure(); return postProfile; } }
    /// <summary>
    /// The mixers and groups are read by position, as Create fills them. Mixers 0 to 2 are Sound2D,
    /// Sound3D and Music; groups 0 and 1 are 2D and 3D.
    /// </summary>
    public static AudioMixer MixerSound2D { get { Ensure(); return mixers[0]; } }
    public static AudioMixer MixerSound3D { get { Ensure(); return mixers[1]; } }
    public static AudioMixer MixerMusic { get { Ensure(); return mixers[2]; } }
    public static AudioMixerGroup Group2D { get { Ensure(); return groups[0]; } }
    public static AudioMixerGroup Group3D { get { Ensure(); return groups[1]; } }
    /// <summary>The timelines of a window playing in and out (half a second each).</summary>
    public static PlayableAsset WindowIn { get { Ensure(); return windowIn; } }
    public static PlayableAsset WindowOut { get { Ensure(); return windowOut; } }
    public static PlayableAsset MusicFade { get { Ensure(); return musicFade; } }
    public static AudioClip SpeakerClip { get { Ensure(); return speakerClip; } }
    public static GameObject SoundPrefab { get { Ensure(); return soundPrefab; } }
    public static GameObject TargetGhost { get { Ensure(); return targetGhost; } }
    public static GameObject GridWall { get { Ensure(); return gridWall; } }

    /// <summary>
    /// Backing fields filled by Create and its helpers. deadProfile has no property; it is only
    /// handed to MaterialChangeOnDeath in UnitBody.
    /// </summary>
    static GameProfile gameProfile;
    static UnitProfile[] playerProfiles;
    static UnitProfile zombieProfile;
    static UnitProfile deadProfile;
    static PhyMatInteractLibrary phyMatLibrary;
    static PhyMatInteractLibrary paintLibrary;
    static PhysicMaterial metal;
    static List<AssetPrefabLibrary> prefabLibraries;
    static List<AssetSoundLibrary> soundLibraries;
    static MusicLibrary musicLibrary;
    static SurvivalProfile survivalProfile;
    static CustomGrid gridMaster;
    static CustomGrid[] gridLayouts;
    static PostProcessProfile postProfile;
    static AudioMixer[] mixers;
    static AudioMixerGroup[] groups;
    static PlayableAsset windowIn, windowOut, musicFade;
    static AudioClip speakerClip;
    static GameObject soundPrefab, targetGhost, gridWall;

    static void Ensure()
    {
        // Unity's overloaded equality makes a destroyed object compare equal to null, so either
        // check also catches assets that were destroyed. gameProfile is set early in
        // CreateProfiles and soundPrefab only in CreateMisc, the last step, so the set counts as
        // built only once Create has reached its end.
        if (gameProfile == null || soundPrefab == null)
            Create();
    }

    /// <summary>
    /// The material, mixers, groups, timelines and clip come first because later steps read them.
    /// PhyMat stores metal in its metal entry, GunPrefab puts metal on the gun's box, and
    /// CreateMisc hands the groups to the sound prefab. CreateProfiles must run before
    /// CreateLibraries: PlayerPrefab reads playerProfiles, UnitBody reads phyMatLibrary and
    /// deadProfile, and BulletPrefab reads both interact libraries.
    /// </summary>
    static void Create()
    {
        metal = new PhysicMaterial("Metal");
        mixers = new[] { new AudioMixer { name = "Sound2D" }, new AudioMixer { name = "Sound3D" }, new AudioMixer { name = "Music" } };
        groups = new[] { new AudioMixerGroup { name = "2D" }, new AudioMixerGroup { name = "3D" } };
        windowIn = Timeline("WindowIn", 0.5);
        windowOut = Timeline("WindowOut", 0.5);
        musicFade = Timeline("MusicFade", 1.0);
        // Ten seconds at Clip's 8000 samples per second gives 80000 samples.
        speakerClip = Clip("Speaker", 10f);

        CreateProfiles();
        CreateLibraries();
        CreateMisc();
    }

    #endregion

    #region Profiles

    /// <summary>
    /// Index i colours Player i+1 and also the first four playable characters, so a slot's body and
    /// the character at the same index share one colour: red, blue, green, yellow.
    /// </summary>
    static readonly Color[] playerColors = { new Color(1f, 0.25f, 0.2f, 1f), new Color(0.2f, 0.5f, 1f, 1f), new Color(0.3f, 0.9f, 0.3f, 1f), new Color(1f, 0.85f, 0.2f, 1f) };

    static void CreateProfiles()
    {
        playerProfiles = new UnitProfile[4];
        for (int i = 0; i < 4; i++)
            playerProfiles[i] = Profile("Player" + (i + 1), playerColors[i], Color.white);
        zombieProfile = Profile("Zombie", new Color(0.5f, 0.8f, 0.3f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f));
        // Used only by MaterialChangeOnDeath on each unit body, so a dead unit takes a black
        // primary and a dark grey secondary colour.
        deadProfile = Profile("Dead", Color.black, new Color(0.3f, 0.3f, 0.3f, 1f));

        gameProfile = Asset<GameProfile>("GameProfile");
        gameProfile._version = "1.0.0";
        // names and colors must stay the same length, because the loop reads colors at each index
        // of names. A seventh name without a seventh colour would throw IndexOutOfRangeException.
        // The last two colours, purple and pink, have no player slot.
        string[] names = { "Ember", "Tide", "Moss", "Sun", "Dusk", "Rose" };
        Color[] colors = { playerColors[0], playerColors[1], playerColors[2], playerColors[3], new Color(0.6f, 0.3f, 0.9f, 1f), new Color(1f, 0.5f, 0.7f, 1f) };
        gameProfile.playableCharacters = new GameProfile.PlayableCharacter[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            gameProfile.playableCharacters[i] = new GameProfile.PlayableCharacter();
            gameProfile.playableCharacters[i].Charater = Profile(names[i], colors[i], Color.white);
            // No character starts bound to a player.
            gameProfile.playableCharacters[i].PlayerID = GameManager.Players.None;
        }

        survivalProfile = Asset<SurvivalProfile>("SurvivalProfile");
        // There are three waves, each with MinTime, MaxTime and WaveAIAmount passed as given. The
        // first two use the range 2 to 4 with 1 and then 2 AI. The third uses 1 to 3 with 3 AI.
        survivalProfile.waves.Add(Wave(2f, 4f, 1));
        survivalProfile.waves.Add(Wave(2f, 4f, 2));
        survivalProfile.waves.Add(Wave(1f, 3f, 3));

        postProfile = Asset<PostProcessProfile>("PostProcessProfile");
        // Adds one settings entry per effect type, six in all. No setting of any effect is changed
        // here.
        postProfile.AddSettings<AmbientOcclusion>();
        postProfile.AddSettings<Bloom>();
        postProfile.AddSettings<ColorGrading>();
        postProfile.AddSettings<DepthOfField>();
        postProfile.AddSettings<MotionBlur>();
        postProfile.AddSettings<ScreenSpaceReflections>();

        // Collisions with metal need a harder hit; everything else uses the default.
        phyMatLibrary = PhyMat("PhyMatInteractLibrary", "Impact", "Spark");
        // Only paintballs use this library, since BulletPrefab picks it by type, so their default
        // and metal hits both spawn PaintSplash. Every other user (unit bodies, the other bullets
        // and the resource) gets the Impact/Spark library.
        paintLibrary = PhyMat("PaintInteractLibrary", "PaintSplash", "PaintSplash");
    }

    static UnitProfile Profile(string name, Color primary, Color secondary)
    {
        UnitProfile profile = Asset<UnitProfile>(name);
        profile.primaryColor = primary;
        profile.secondaryColor = secondary;
        return profile;
    }

    static SurvivalProfile.WaveInfo Wave(float min, float max, int amount)
    {
        return new SurvivalProfile.WaveInfo { MinTime = min, MaxTime = max, WaveAIAmount = amount };
    }

    /// <summary>
    /// The default entry spawns defaultAsset from the Effects library at velocity 5. One extra
    /// entry, for the metal material at velocity 15, spawns metalAsset. metal must already exist
    /// when this runs, and Create makes it first.
    /// </summary>
    static PhyMatInteractLibrary PhyMat(string name, string defaultAsset, string metalAsset)
    {
        PhyMatInteractLibrary library = Asset<PhyMatInteractLibrary>(name);
        library.DefaultAsset = new AssetPrefabManager.Asset { LibName = LibEffects, Name = defaultAsset };
        library.DefaultVelocity = 5f;
        PhyMatInteractLibrary.PhysicPropertie metalHit = new PhyMatInteractLibrary.PhysicPropertie();
        metalHit._physicMaterial = metal;
        metalHit.Velocity = 15f;
        metalHit._asset = new AssetPrefabManager.Asset { LibName = LibEffects, Name = metalAsset };
        library.PhysicProperties.Add(metalHit);
        return library;
    }

    /// <summary>
    /// Only the duration is set, in seconds, as the double passed in.
    /// </summary>
    static PlayableAsset Timeline(string name, double duration)
    {
        PlayableAsset asset = Asset<PlayableAsset>(name);
        asset.duration = duration;
        return asset;
    }

    /// <summary>
    /// Makes a mono clip at 8000 samples per second that is not streamed. Its sample count is
    /// seconds times 8000, truncated to an int: 0.5 gives 4000 samples and 60 gives 480000. It is
    /// public, so other code can make clips the same way.
    /// </summary>
    public static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
    }

    #endregion

    #region Libraries

    /// <summary>
    /// Builds six prefab libraries, one sound library and one music library. Each prefab factory
    /// runs inside its Entry call, so every prefab exists before it is listed. Many prefabs carry
    /// configs that name entries of other libraries, such as guns naming projectiles and bullets
    /// naming Impact, and only by string.
    /// </summary>
    static void CreateLibraries()
    {
        AssetPrefabLibrary units = Library(LibUnits);
        for (int i = 0; i < 4; i++)
            Entry(units, "Player" + (i + 1), PlayerPrefab(i), 0f, 1);

        AssetPrefabLibrary ai = Library(LibAI);
        Entry(ai, "Zombie", ZombiePrefab(), 0f, 8);
        Entry(ai, "Brain", BrainPrefab(), 0f, 8);
        // Ranged gets half the Count of Zombie and Brain (4 against 8). Every AI entry has
        // LifeTime 0.
        Entry(ai, "Ranged", RangedPrefab(), 0f, 4);

        AssetPrefabLibrary items = Library(LibItems);
        Entry(items, "Gun", GunPrefab("Gun", "Bullet", 6), 0f, 2);
        Entry(items, "LazerGun", GunPrefab("LazerGun", "LazerBullet", 10), 0f, 2);
        Entry(items, "PaintGun", GunPrefab("PaintGun", "Paintball", 8), 0f, 2);
        Entry(items, "StickyGun", GunPrefab("StickyGun", "StickyBullet", 4), 0f, 2);
        Entry(items, "Grenade", GrenadePrefab(), 0f, 2);

        AssetPrefabLibrary projectiles = Library(LibProjectiles);
        // Compared with the other projectiles, the sticky bullet gets a longer LifeTime (5 against
        // 3) and a smaller Count (8 against 12).
        Entry(projectiles, "Bullet", BulletPrefab<Bullet>("Bullet"), 3f, 12);
        Entry(projectiles, "LazerBullet", BulletPrefab<LazerBullet>("LazerBullet"), 3f, 12);
        Entry(projectiles, "Paintball", BulletPrefab<Paintball>("Paintball"), 3f, 12);
        Entry(projectiles, "StickyBullet", BulletPrefab<StickableBullet>("StickyBullet"), 5f, 8);

        AssetPrefabLibrary resources = Library(LibResources);
        Entry(resources, "GoalResource", ResourcePrefab(), 0f, 1);

        AssetPrefabLibrary effects = Library(LibEffects);
        Entry(effects, "Impact", ImpactPrefab(), 1f, 12);
        Entry(effects, "Spark", SparkPrefab(), 1f, 8);
        Entry(effects, "PaintSplash", PaintSplashPrefab(), 2f, 8);
        Entry(effects, "PaintDecal", DecalPrefab(), 10f, 12);
        Entry(effects, "DeathBlow", DeathBlowPrefab(), 1f, 4);
        Entry(effects, "PlayerShield", ShieldPrefab(), 3f, 4);
        Entry(effects, "Explosion", ExplosionPrefab(), 1f, 2);
        Entry(effects, "Flash", FlashPrefab(), 1f, 2);

        // This order fixes ItemLibrary's index 2. Adding a new library at the end keeps that index
        // valid.
        prefabLibraries = new List<AssetPrefabLibrary> { units, ai, items, projectiles, resources, effects };

        AssetSoundLibrary sounds = Asset<AssetSoundLibrary>(LibSounds);
        sounds.Library = LibSounds;
        // Nine 3D clips of 0.5 seconds (4000 samples each). Each clip's name is also its
        // AssetName, the string that SoundConfig and the Ranged shot config look up.
        foreach (string clip in new[] { "Score", "Winner", "Shot", "Empty", "Reload", "Door", "Switch", "Impact", "Explosion" })
            sounds.Assets.Add(new AssetSoundLibrary.Asset { AssetName = clip, Sound = Clip(clip, 0.5f), _soundType = AssetSoundLibrary.Asset.SoundType._3D });
        // Wind is the only 2D sound, and at 2 seconds (16000 samples) it is the longest.
        sounds.Assets.Add(new AssetSoundLibrary.Asset { AssetName = "Wind", Sound = Clip("Wind", 2f), _soundType = AssetSoundLibrary.Asset.SoundType._2D });
        soundLibraries = new List<AssetSoundLibrary> { sounds };

        musicLibrary = Asset<MusicLibrary>("MusicLibrary");
        // Two groups of three 60-second tracks, named Track1Mild to Track2High, each 480000
        // samples long.
        musicLibrary.GroupTracks = new MusicLibrary.GroupTrack[2];
        for (int i = 0; i < 2; i++)
        {
            musicLibrary.GroupTracks[i] = new MusicLibrary.GroupTrack
            {
                MildTrack = Clip("Track" + (i + 1) + "Mild", 60f),
                MediumTrack = Clip("Track" + (i + 1) + "Medium", 60f),
                HighTrack = Clip("Track" + (i + 1) + "High", 60f),
            };
        }
    }

    static AssetPrefabLibrary Library(string name)
    {
        // The manager finds a library by its asset name, the item spawner by its Library field.
        AssetPrefabLibrary library = Asset<AssetPrefabLibrary>(name);
        // Both names come from the same Lib constant, so the two ways of finding a library can't
        // disagree.
        library.Library = name;
        return library;
    }

    static void Entry(AssetPrefabLibrary library, string name, GameObject prefab, float lifeTime, int count)
    {
        // AssetName is the string that configs elsewhere use to reach this entry, so it must match
        // what those configs name.
        library.Assets.Add(new AssetPrefabLibrary.Asset { AssetName = name, Prefab = prefab, LifeTime = lifeTime, Count = count });
    }

    #endregion

    #region Prefab parts

    public static MeshRenderer Mesh(GameObject go, string material)
    {
        // The material is fetched by name through Material; guns and bullets pass their own prefab
        // name, so each kind gets its own material name.
        MeshRenderer renderer = Add<MeshRenderer>(go);
        renderer.sharedMaterial = Material(material);
        return renderer;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        // trigger defaults to false, so a collider is solid unless asked. Among the shape helpers,
        // only ShieldPrefab passes true (to Sphere).
        BoxCollider box = Add<BoxCollider>(go);
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    public static SphereCollider Sphere(GameObject go, float radius, bool trigger = false)
    {
        SphereCollider sphere = Add<SphereCollider>(go);
        sphere.radius = radius;
        sphere.isTrigger = trigger;
        return sphere;
    }

    public static SpawnablePrefabConfig Config(GameObject go, string library, string asset)
    {
        // The config goes on go itself. Most callers pass a fresh Child, but RangedPrefab puts one
        // directly on the root.
        SpawnablePrefabConfig config = Add<SpawnablePrefabConfig>(go);
        config.LibraryName = library;
        config.AssetName = asset;
        return config;
    }

    public static SpawnableSoundConfig SoundConfig(GameObject parent, string name, string clip)
    {
        // Unlike Config, this always makes a new child called name to hold the config, and the
        // library is fixed to Sounds. clip must be one of the AssetNames added in CreateLibraries.
        SpawnableSoundConfig config = Add<SpawnableSoundConfig>(Child(parent, name));
        config.LibraryName = LibSounds;
        config.AssetName = clip;
        return config;
    }

    public static Light Lamp(GameObject parent, string name, Color color, bool enabled = true)
    {
        // Always creates a new child for the light; enabled defaults to true.
        Light light = Add<Light>(Child(parent, name));
        light.color = color;
        light.enabled = enabled;
        return light;
    }

    static ParticleSystem Particles(GameObject go)
    {
        // The renderer is added before the particle system and given the shared Particle material.
        Add<ParticleSystemRenderer>(go).sharedMaterial = Material("Particle");
        return Add<ParticleSystem>(go);
    }

    #endregion

    #region Units

    static GameObject PlayerPrefab(int index)
    {
        // index 0 to 3 selects both the name and the playerProfiles slot, so playerProfiles must
        // already be filled. All the parts get the Player tag.
        Player player = UnitBody<Player>("Player" + (index + 1), playerProfiles[index], "Player");
        GameObject root = player.gameObject;
        player.headLight = Lamp(root, "HeadLight", Color.white);
        player.usePlayerShield = true;
        // The shield config sits on its own child and names the PlayerShield effect in the Effects
        // library.
        player.spawnablePlayerShield = Config(Child(root, "ShieldConfig"), LibEffects, "PlayerShield");
        return root;
    }

    static GameObject ZombiePrefab()
    {
        // A robot body (its follows carry it after the brain) without eyes, so it never fires: it
        // swings the nearer hand.
        Robot ai = UnitBody<Robot>("Zombie", zombieProfile, "AI");
        GameObject root = ai.gameObject;
        // RobotBody, called next, sets robotEyes to an empty array, and the zombie keeps it that
        // way.
        Add<Zombie>(root);
        RobotBody(ai);
        ai.focusDistance = 2f;
        return root;
    }

    /// <summary>
    /// A robot that fires (a bullet and its sound from its body) while its eye sees the target; each
    /// arm opens while its ray sees the target, and the nearer hand swings within reach.
    /// </summary>
    static GameObject RangedPrefab()
    {
        // Shares the zombie profile, and so its colours, and gives its parts the AI tag.
        Robot ai = UnitBody<Robot>("Ranged", zombieProfile, "AI");
        GameObject root = ai.gameObject;
        Ranged ranged = Add<Ranged>(root);
        RobotBody(ai);
        // This replaces the empty eye array that RobotBody set, so it must come after RobotBody.
        ai.robotEyes = new[] { Eye(root, "Eye") };
        // The arms reuse the hand animators that SetupHand made inside UnitBody, and each arm ray
        // hangs off that hand's UnitPart object.
        ranged.rightArm = ai.rightHand.HandAnimator;
        ranged.leftArm = ai.leftHand.HandAnimator;
        ranged.rightArmRays = new[] { Eye(ai.rightHand._unitPart.gameObject, "RightArmRay") };
        ranged.leftArmRays = new[] { Eye(ai.leftHand._unitPart.gameObject, "LeftArmRay") };
        // The projectile and shot configs sit on the root itself, next to the AnimationEvents that
        // calls SimplySpawn.
        Config(root, LibProjectiles, "Bullet");
        SpawnableSoundConfig shot = Add<SpawnableSoundConfig>(root);
        shot.LibraryName = LibSounds;
        shot.AssetName = "Shot";
        // Ties Robot's Fire animation parameter to the method SimplySpawn, with an interval of
        // 0.5.
        AnimationEvents fire = Add<AnimationEvents>(root);
        fire.parameter = Robot.RobotAnimation_Fire;
        fire.method = "SimplySpawn";
        fire.interval = 0.5f;
        return root;
    }

    /// <summary>
    /// A ray looking forward from just in front of its part.
    /// </summary>
    static CustomRaycast Eye(GameObject part, string name)
    {
        // The child sits 0.5 ahead on the part's local Z, and its ray reaches 10 units.
        CustomRaycast eye = Add<CustomRaycast>(Child(part, name, new Vector3(0f, 0f, 0.5f)));
        eye.MaxDistance = 10f;
        return eye;
    }

    /// <summary>
    /// A robot's tag, brain, animator and follows: the body moves to a unit short of the brain and
    /// turns to face the target.
    /// </summary>
    static void RobotBody(Robot robot)
    {
        GameObject root = robot.gameObject;
        root.tag = "AI";
        // Each robot gets its brain from the AI library's Brain entry through this config, on its
        // own child.
        robot.spawnableBrain = Config(Child(root, "BrainConfig"), LibAI, "Brain");
        Add<Animator>(root);
        robot.robotEyes = new CustomRaycast[0];
        // The moving Follow tracks a position target with no interpolation at MoveSpeed 2. The
        // turning Follow below is separate and only rotates, at RotateSpeed 5.
        Follow move = Add<Follow>(root);
        move._translateType = Follow.TranslateType.Position;
        move._targetType = Follow.TargetType.Vector;
        move._updateType = Follow.UpdateType.Transform;
        move.Interpolation = false;
        move.MoveSpeed = 2f;
        move.MarginDistance = 1f;
        Follow turn = root.AddComponent<Follow>();
        Defaults(turn);
        turn._translateType = Follow.TranslateType.Rotation;
        turn._targetType = Follow.TargetType.Vector;
        turn._updateType = Follow.UpdateType.Transform;
        turn.RotateSpeed = 5f;
        robot.moveFollow = new[] { move };
        robot.rotateFollow = new[] { turn };
    }

    static GameObject BrainPrefab()
    {
        // The brain is its own prefab: a NavMeshAgent of radius 0.5 plus an empty Scanner child
        // whose transform the brain uses.
        GameObject root = EngineHost.CreatePrefab("Brain");
        Brain brain = Add<Brain>(root);
        Add<NavMeshAgent>(root).radius = 0.5f;
        brain.scanner = Child(root, "Scanner").transform;
        // It scans only for objects tagged Player. The aggro size is 6, the size for losing focus
        // is 10, and maxspawnParentDistance is 3.
        brain.scanningTag = new[] { "Player" };
        brain.aggroSize = 6f;
        brain.aggroLostFocusSize = 10f;
        brain.maxspawnParentDistance = 3f;
        return root;
    }

    /// <summary>
    /// A ragdoll body: a root holding the unit, a UnitPart for its death reports and the three
    /// movement forces; a body, a head and two hands, each a rigidbody with a collider and a
    /// UnitPart. Hands carry their stick (SSS), their Follow and their animator.
    /// </summary>
    static T UnitBody<T>(string name, UnitProfile profile, string partTag) where T : Unit
    {
        GameObject root = EngineHost.CreatePrefab(name);
        T unit = Add<T>(root);
        // The root also carries a UnitPart pointing back at the unit, besides the four body parts.
        UnitPart rootPart = Add<UnitPart>(root);
        rootPart.unit = unit;

        // Body and head take willDieOnHit true and the hands false. The head sits 0.65 above the
        // body's centre and the hands 0.6 to each side, all sharing partTag.
        GameObject body = Part(root, unit, "Body", Vector3.zero, UnitPart.BodyPart.Body, partTag, true);
        Box(body, new Vector3(0.6f, 0.8f, 0.4f));
        GameObject head = Part(root, unit, "Head", new Vector3(0f, 0.65f, 0f), UnitPart.BodyPart.Body, partTag, true);
        Sphere(head, 0.25f);
        GameObject leftHand = Part(root, unit, "LeftHand", new Vector3(-0.6f, 0f, 0f), UnitPart.BodyPart.LeftHand, partTag, false);
        Sphere(leftHand, 0.15f);
        GameObject rightHand = Part(root, unit, "RightHand", new Vector3(0.6f, 0f, 0f), UnitPart.BodyPart.RightHand, partTag, false);
        Sphere(rightHand, 0.15f);

        unit.centralTransform = body.transform;
        // The order body, head, left hand, right hand also decides which CGF filter slots they
        // fill in Force: slots 0 to 3.
        unit.unitRigidbodys = new List<Rigidbody> { body.GetComponent<Rigidbody>(), head.GetComponent<Rigidbody>(), leftHand.GetComponent<Rigidbody>(), rightHand.GetComponent<Rigidbody>() };
        unit.bodyRenderer = Mesh(body, "Body");
        unit.headRenderer = Mesh(head, "Head");
        unit.leftHandRenderer = Mesh(leftHand, "Hand");
        unit.rightHandRenderer = Mesh(rightHand, "Hand");
        // SetupHand needs the hand renderers made just above, so these calls must follow the Mesh
        // calls.
        SetupHand(unit.leftHand, leftHand, unit.leftHandRenderer);
        SetupHand(unit.rightHand, rightHand, unit.rightHandRenderer);

        // Three limbs, each parented to the body; the body itself is never listed as a limb.
        unit.detachedLimbs = new List<Unit.DetachedLimb>
        {
            Limb(body.transform, head),
            Limb(body.transform, leftHand),
            Limb(body.transform, rightHand),
        };

        // All three forces get the same list of four rigidbodies.
        unit.cgfForceHorizontal = Force(root, "ForceHorizontal", unit.unitRigidbodys);
        unit.cgfForceVertical = Force(root, "ForceVertical", unit.unitRigidbodys);
        unit.cgfTorqueHorizontal = Force(root, "TorqueHorizontal", unit.unitRigidbodys);

        // The alive light takes the profile's primary colour, so each player's body glows in its
        // slot colour.
        unit.enableOnAlive = new[] { Lamp(root, "AliveLight", profile.primaryColor).gameObject };
        unit.enableOnDeath = new[] { Child(root, "DeathMarker") };

        // The field names are passed as strings, so the compiler can't check them against Unit's
        // members.
        Set(unit, "unitProfile", profile);
        Set(unit, "phyMatInteractLibrary", phyMatLibrary);
        Set(unit, "impactPrefabConfig", Config(Child(root, "ImpactConfig"), LibEffects, "Impact"));
        // A dead body turns grey.
        MaterialChangeOnDeath repaint = Add<MaterialChangeOnDeath>(root);
        repaint.targetUnit = unit;
        repaint._unitProfile = deadProfile;
        return unit;
    }

    static GameObject Part(GameObject root, Unit unit, string name, Vector3 position, UnitPart.BodyPart bodyPart, string tag, bool willDieOnHit)
    {
        // Every part gets drag 1, a UnitPart linked to the unit, and the tag passed in (Player or
        // AI).
        GameObject go = Child(root, name, position);
        go.tag = tag;
        Rigidbody rigid = Add<Rigidbody>(go);
        rigid.drag = 1f;
        UnitPart part = Add<UnitPart>(go);
        part.unit = unit;
        part.bodyPart = bodyPart;
        part.WillDieOnHit = willDieOnHit;
        return go;
    }

    static void SetupHand(Unit.Hand hand, GameObject go, Renderer renderer)
    {
        // Takes the UnitPart that Part added, so go must come from Part. The hand's SSS stick
        // starts disabled.
        hand._unitPart = go.GetComponent<UnitPart>();
        Add<SSS>(go).Enable = false;
        // The hand turns toward the item it focuses; the arm's joint keeps it at the body.
        Follow follow = Add<Follow>(go);
        follow._translateType = Follow.TranslateType.Rotation;
        follow._updateType = Follow.UpdateType.Transform;
        follow.RotateSpeed = 10f;
        hand.HandAnimator = Add<Animator>(go);
        hand.HandRenderer = renderer;
        // The focus line and the grab glow are both children of the hand; only the glow joins
        // EnableObjects.
        GameObject line = Child(go, "FocusLine");
        hand.FocusLine = Add<LineRenderer>(line);
        hand.FocusLine.sharedMaterial = Material("FocusLine");
        GameObject glow = Child(go, "GrabGlow");
        hand.EnableObjects.Add(glow);
    }

    /// <summary>
    /// A limb that a hard hit breaks off. Breaking kills nobody: the parts that die on a hit do
    /// (head and body), so in zombie mode a headless body plays on.
    /// </summary>
    static Unit.DetachedLimb Limb(Transform parent, GameObject limb)
    {
        // Only the limb's first collider, the one sphere that UnitBody gave it, goes into
        // LimbColliders.
        Unit.DetachedLimb detached = new Unit.DetachedLimb();
        Defaults(detached);
        detached.LimbParent = parent;
        detached.LimbColliders.Add(limb.GetComponent<Collider>());
        return detached;
    }

    /// <summary>
    /// A movement force filtered to the unit's rigidbodies, with slots 13 and 14 kept for what the
    /// right and left hand hold.
    /// </summary>
    static CGF Force(GameObject root, string name, List<Rigidbody> rigidbodys)
    {
        // Fills 15 filter entries. Index i below rigidbodys.Count takes that rigidbody's object,
        // and the rest stay null. With UnitBody's four rigidbodies, slots 0 to 3 hold body, head,
        // left hand and right hand, and slots 4 to 14 stay empty. A list longer than 13 would fill
        // the hand slots.
        CGF cgf = Add<CGF>(Child(root, name));
        for (int i = 0; i < 15; i++)
        {
            CGF.FilterProperties.GameObjectFilter filter = new CGF.FilterProperties.GameObjectFilter();
            filter._effectType = CGF.FilterProperties.EffectType.Effect;
            filter._gameObject = i < rigidbodys.Count ? rigidbodys[i].gameObject : null;
            cgf._filterProperties._gameObjectFilter.Add(filter);
        }
        return cgf;
    }

    #endregion

    #region Items

    static GameObject GunPrefab(string name, string projectile, int rounds)
    {
        // rounds is both usableTimes and the clip's capacity: 6 for Gun, 10 for LazerGun, 8 for
        // PaintGun, 4 for StickyGun.
        GameObject root = EngineHost.CreatePrefab(name);
        Gun gun = Add<Gun>(root);
        Add<Rigidbody>(root).drag = 1f;
        // The box uses metal, so a hit on a gun matches the interact library's metal entry: Spark,
        // or PaintSplash for paintballs.
        Box(root, new Vector3(0.6f, 0.2f, 0.1f)).sharedMaterial = metal;
        Mesh(root, name);
        Add<Animator>(root);
        Add<AnimationEvents>(root);
        // The firing clip's second event: the reload sound after each shot.
        root.AddComponent<AnimationEvents>().method = "ReloadGun";
        Set(gun, "usableTimes", rounds);
        UsableHandling(gun, root);

        // The muzzle sits 0.4 along X, on the side opposite the handle that UsableHandling places
        // at -0.2.
        SpawnablePrefabConfig muzzle = Config(Child(root, "Muzzle", new Vector3(0.4f, 0f, 0f)), LibProjectiles, projectile);
        // Passed on to the shots and their impacts: the lazer's glow (Color1 times Float1), the
        // sparks' colour gradient.
        muzzle.advancedOptions.Color1 = Color.cyan;
        muzzle.advancedOptions.Float1 = 2f;
        muzzle.advancedOptions.Gradient1 = new Gradient();
        gun.firedPrefabs = new List<SpawnablePrefabConfig> { muzzle };
        Gun.GunAccessories.Clip clip = new Gun.GunAccessories.Clip { clip = Child(root, "Clip").transform, capacity = rounds };
        gun.gunAccessories.clips = new[] { clip };
        // Each sound config gets its own child, and its clip name must match an entry in the
        // Sounds library.
        gun.shotClip = SoundConfig(root, "ShotSound", "Shot");
        gun.emptyClip = SoundConfig(root, "EmptySound", "Empty");
        gun.reloadClip = SoundConfig(root, "ReloadSound", "Reload");
        gun.bulletShells = Particles(Child(root, "Shells"));
        gun.ActiveAttachments.Add(Child(root, "LaserSight"));
        return root;
    }

    static GameObject GrenadePrefab()
    {
        GameObject root = EngineHost.CreatePrefab("Grenade");
        OneTimeUse grenade = Add<OneTimeUse>(root);
        Add<Rigidbody>(root).drag = 1f;
        Sphere(root, 0.15f);
        Mesh(root, "Grenade");
        UsableHandling(grenade, root);
        SpawnablePrefabConfig explosion = Config(Child(root, "ExplosionConfig"), LibEffects, "Explosion");
        // A single use fires both the explosion effect and its sound through SimplySpawn.
        On(grenade.onUsedEvent, explosion, "SimplySpawn");
        On(grenade.onUsedEvent, SoundConfig(root, "ExplosionSound", "Explosion"), "SimplySpawn");
        // Sticks to what it touches, except the unit that uses it.
        SSS sss = Add<SSS>(root);
        UsableItemStickyUnitFilter filter = Add<UsableItemStickyUnitFilter>(root);
        filter.targetUsable = grenade;
        filter.targetSSS = sss;
        return root;
    }

    static void UsableHandling(UsableItem item, GameObject root)
    {
        // The handle child sits 0.2 back on X and holds a small solid box, which becomes
        // HandlingCollider.
        GameObject handle = Child(root, "Handle", new Vector3(-0.2f, 0f, 0f));
        item._handling.UseHandling = true;
        item._handling.HandlingCollider = Box(handle, new Vector3(0.2f, 0.2f, 0.1f));
    }

    static GameObject BulletPrefab<T>(string name) where T : Bullet
    {
        // T picks both the bullet component and the interact library: Paintball gets paintLibrary
        // and every other type gets phyMatLibrary. The type checks below then fill in each
        // subtype's own fields.
        GameObject root = EngineHost.CreatePrefab(name);
        T bullet = Add<T>(root);
        Add<Rigidbody>(root);
        Sphere(root, 0.05f);
        MeshRenderer mesh = Mesh(root, name);
        TrailRenderer trail = Add<TrailRenderer>(root);
        trail.sharedMaterial = Material("Trail");
        trail.time = 0.2f;
        bullet.DespawnOnImpact = true;
        bullet.HitLayer = GameManager.GravityLayers.Default;
        bullet._phyMatInteractLibrary = typeof(T) == typeof(Paintball) ? paintLibrary : phyMatLibrary;
        bullet._spawnablePrefabConfig = Config(Child(root, "ImpactConfig"), LibEffects, "Impact");
        // This lets the impact take on the advanced options that the gun's muzzle passed to the
        // shot.
        bullet._spawnablePrefabConfig.InheritAdvancedProperties = true;
        if (bullet is LazerBullet lazer)
            lazer.meshRenderer = mesh;
        if (bullet is Paintball paintball)
        {
            paintball.painballMesh = mesh;
            // Four paint colours: red, green, blue and yellow.
            paintball.randomColors = new[] { Color.red, Color.green, new Color(0f, 0f, 1f, 1f), Color.yellow };
        }
        if (bullet is StickableBullet sticky)
        {
            // It stays where it hits, stuck, until its life ends.
            sticky.sss = Add<SSS>(root);
            sticky.DespawnOnImpact = false;
        }
        return root;
    }

    #endregion

    #region Resource and effects

    static GameObject ResourcePrefab()
    {
        GameObject root = EngineHost.CreatePrefab("GoalResource");
        // The tag comes from GameManager's constant, so objects that look for the goal by tag find
        // this prefab.
        root.tag = GameManager.tag_GoalResource;
        ResourceItem item = Add<ResourceItem>(root);
        Add<Rigidbody>(root).drag = 1f;
        Sphere(root, 0.3f);
        item.resourceItemRenderer = Mesh(root, "Resource");
        // Sets the emission colour on the renderer's material, so its starting glow is white.
        item.resourceItemRenderer.sharedMaterial.SetColor("_EmissionColor", Color.white);
        item.resourceItemLight = Lamp(root, "Glow", Color.white);
        // Its glow goes from white at full health to red when about to break.
        item.deathColor = Color.red;
        Add<HighlighterFlashing>(root);
        // Hard hits drain it; a break slows time for a moment.
        item._despawnSettings._breakableSettings.Enable = true;
        item._despawnSettings._breakableSettings.DrainValue = 0.25f;
        item._despawnSettings._breakableSettings.PhyMatInteractLibrary = phyMatLibrary;
        On(item._spawnableEvents.OnBreakableEvent, item, "ExplodeTimeWarp");
        return root;
    }

    static GameObject ImpactPrefab()
    {
        GameObject root = EngineHost.CreatePrefab("Impact");
        // The dust particles live on a child, with the ImpactEffect component on the root.
        Add<ImpactEffect>(root);
        Particles(Child(root, "Dust"));
        return root;
    }

    static GameObject SparkPrefab()
    {
        GameObject root = EngineHost.CreatePrefab("Spark");
        SpecialEffect effect = Add<SpecialEffect>(root);
        effect.effects.Add(Particles(Child(root, "Sparks")));
        // A spark also spawns an Impact through its own config, so a metal hit shows both sparks
        // and dust.
        effect.SpawnablePrefabConfigs.Add(Config(Child(root, "ImpactConfig"), LibEffects, "Impact"));
        return root;
    }

    /// <summary>
    /// Paint drops whose particles leave decals where they land; the decal config sits three levels
    /// under the splash, which DecalEffect parents the decal to.
    /// </summary>
    static GameObject PaintSplashPrefab()
    {
        GameObject root = EngineHost.CreatePrefab("PaintSplash");
        Liquid liquid = Add<Liquid>(root);
        GameObject drops = Child(root, "Drops");
        liquid.effects.Add(Particles(drops));
        ParticleSpawnConfig spawner = Add<ParticleSpawnConfig>(drops);
        // The nesting gives the path Drops/Decals/DecalConfig, with the decal config pointing at
        // the PaintDecal entry.
        spawner.particleDecal = Config(Child(Child(drops, "Decals"), "DecalConfig"), LibEffects, "PaintDecal");
        spawner.particleDecal.InheritAdvancedProperties = true;
        return root;
    }

    static GameObject DecalPrefab()
    {
        GameObject root = EngineHost.CreatePrefab("PaintDecal");
        DecalEffect decal = Add<DecalEffect>(root);
        GameObject projection = Child(root, "Projection");
        ProjectionRenderer renderer = Add<ProjectionRenderer>(projection);
        // Two projection properties: Albedo set to white, and Emission set to black with value 1.
        // EmissionDecalFade below works on this same renderer.
        renderer.Properties = new[] { new ProjectionProperty { name = "Albedo", color = Color.white }, new ProjectionProperty { name = "Emission", color = Color.black, value = 1f } };
        decal.DecalTransform = projection.transform;
        decal._decal = renderer;
        decal.SetAlbedoColor = true;
        EmissionDecalFade fade = Add<EmissionDecalFade>(projection);
        fade.decal = renderer;
        return root;
    }

    static GameObject DeathBlowPrefab()
    {
        GameObject root = EngineHost.CreatePrefab("DeathBlow");
        PlayerHit hit = Add<PlayerHit>(root);
        // The blow pushes with a CGF of ForcePower 50, on the same object.
        hit.cgf = Add<CGF>(root);
        hit.cgf.ForcePower = 50f;
        return root;
    }

    static GameObject ShieldPrefab()
    {
        GameObject root = EngineHost.CreatePrefab("PlayerShield");
        PlayerShield shield = Add<PlayerShield>(root);
        // The shield follows at MoveSpeed 20, and its sphere of radius 1 is the only trigger
        // collider any helper here makes.
        shield.follow = Add<Follow>(root);
        shield.follow.MoveSpeed = 20f;
        shield.shieldMesh = Mesh(root, "Shield");
        Sphere(root, 1f, true);
        return root;
    }

    static GameObject ExplosionPrefab()
    {
        GameObject root = EngineHost.CreatePrefab("Explosion");
        Explosion explosion = Add<Explosion>(root);
        // Blast and Sparks reuse the Impact and Spark entries. A third config adds the flash.
        explosion.explosionPrefabs.Add(Config(Child(root, "Blast"), LibEffects, "Impact"));
        explosion.explosionPrefabs.Add(Config(Child(root, "Sparks"), LibEffects, "Spark"));
        // An orange flash of light: 0.3 seconds (Float1), range 8 (Float2).
        SpawnablePrefabConfig flash = Config(Child(root, "Flash"), LibEffects, "Flash");
        flash.advancedOptions.Float1 = 0.3f;
        flash.advancedOptions.Float2 = 8f;
        flash.advancedOptions.Color1 = new Color(1f, 0.6f, 0.2f, 1f);
        explosion.explosionPrefabs.Add(flash);
        // Explode runs when the explosion is spawned, through OnSpawnedEvent, so spawning is all
        // it takes to set it off.
        On(explosion._spawnableEvents.OnSpawnedEvent, explosion, "Explode");
        return root;
    }

    static GameObject FlashPrefab()
    {
        GameObject root = EngineHost.CreatePrefab("Flash");
        LightFlash flash = Add<LightFlash>(root);
        flash.lightFlash = Add<Light>(root);
        // The Timer is fetched, not added, so it must already be on the root when this runs.
        flash.despawnTimer = root.GetComponent<Timer>();
        return root;
    }

    #endregion

    #region Misc prefabs

    static void CreateMisc()
    {
        soundPrefab = EngineHost.CreatePrefab("Sound");
        // The sound prefab does not play on awake. It gets the 2D and 3D groups that Create made
        // earlier.
        Add<AudioSource>(soundPrefab).playOnAwake = false;
        SpawnableSound sound = Add<SpawnableSound>(soundPrefab);
        sound.audioMixerGroup2D = groups[0];
        sound.audioMixerGroup3D = groups[1];

        // A camera target that fades out of the group where a despawned object was.
        targetGhost = EngineHost.CreatePrefab("TargetGhost");
        // DestroyAfterRemove is set, and the translation type is Remove.
        Add<CMGroupTargetTranslation>(targetGhost).DestroyAfterRemove = true;
        targetGhost.GetComponent<CMGroupTargetTranslation>()._translationType = CMGroupTargetTranslation.TranslationType.Remove;

        // A wall of the grid map: its door slides it away when the cell is off.
        gridWall = EngineHost.CreatePrefab("GridWall");
        Add<Animator>(gridWall);
        DynamicWall wall = Add<DynamicWall>(gridWall);
        GameObject panel = Child(gridWall, "Panel");
        Box(panel, new Vector3(2f, 2f, 0.2f));
        Mesh(panel, "Wall");
        wall.toggleTransform = Add<Door>(gridWall);
        // The door moves the panel only on Z, between closeValue 0 and openValue 2.
        Door.DoorPropertie slide = new Door.DoorPropertie { door = panel.transform, direction = new VectorBool { Z = true }, closeValue = 0f, openValue = 2f };
        wall.toggleTransform.doorProperties.Add(slide);
        Add<WallAnimation>(gridWall);

        gridMaster = Asset<CustomGrid>("GridMaster");
        gridMaster.X = 3;
        gridMaster.Y = 3;
        // The master grid is 3 by 3, the same size as each of the three layouts.
        gridMaster.CreateGrid(3, 3);
        // Each string is a row, and '1' turns a cell on. GridCross lights the middle row and the
        // middle column, five cells. GridCorners lights the four corners, and GridBars lights the
        // top and bottom rows, six cells.
        gridLayouts = new[] { Layout("GridCross", "010", "111", "010"), Layout("GridCorners", "101", "000", "101"), Layout("GridBars", "111", "000", "111") };
    }

    static CustomGrid Layout(string name, params string[] rows)
    {
        CustomGrid grid = Asset<CustomGrid>(name);
        // X is the column count, taken from the first row, and Y is the row count, but CreateGrid
        // takes rows first. Every row is expected to be as long as the first. For GridCorners
        // ("101", "000", "101"), X is 3, Y is 3, and cells (0,0), (2,0), (0,2) and (2,2) are true.
        grid.X = rows[0].Length;
        grid.Y = rows.Length;
        grid.CreateGrid(rows.Length, rows[0].Length);
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
                grid.Row[y].Column[x].GridValue = rows[y][x] == '1';
        return grid;
    }

    #endregion
}
