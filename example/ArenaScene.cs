// Example host: the arena scenes (build indexes 1 to 3), one per game mode: spawns, goals, the goal
// resource, cameras, the pause menu, the item spawner, and each arena's own set pieces (blast doors
// and music-lit speakers in free for all, the grid map and scripted playground in teams, the waves
// in survival).
using System.Collections.Generic;
using Cinemachine;
using CircularGravityForce;
using LlockhamIndustries.Decals;
using RalnoVex;
using UnityEngine;
using UnityEngine.UI;
using static Build;
using static SceneParts;
using static Assets;

public static class ArenaScene
{
    public static readonly Vector3[] SpawnPositions = { new Vector3(-6f, 0f, 0f), new Vector3(6f, 0f, 0f), new Vector3(-6f, 4f, 0f), new Vector3(6f, 4f, 0f) };
    public static readonly Vector3[] GoalPositions = { new Vector3(-9f, 0f, 0f), new Vector3(9f, 0f, 0f), new Vector3(-9f, 4f, 0f), new Vector3(9f, 4f, 0f) };

    public static void Build(GameProfile.GameMode mode)
    {
        Camera camera = MainCamera(new Vector3(0f, 2f, -14f));
        Add<Listener>(camera.gameObject);
        Environment();
        GameManager manager = GameManager(5f, 1f);
        Managers();
        Music();
        Cameras();
        DisableLazers lazers = CaptureCamera();
        GameCanvasManager canvas = Canvas();
        Level();

        ScoreArea[] areas = mode == GameProfile.GameMode.Survival ? new ScoreArea[0] : ScoreAreas(mode);
        PlayerSpawn[] spawns = new PlayerSpawn[4];
        for (int i = 0; i < 4; i++)
            spawns[i] = Spawn(i);
        Profiles(manager, spawns, areas, mode);

        ItemSpawner();
        Waypoints();
        switch (mode)
        {
            case GameProfile.GameMode.FreeForAll:
                Resources();
                BalanceAI();
                BlastDoors();
                SideDoor();
                Lift();
                Speaker();
                SlowMotionZone();
                break;
            case GameProfile.GameMode.Teams:
                Resources();
                BalanceAI();
                Grid();
                Playground(lazers);
                break;
            case GameProfile.GameMode.Survival:
                Waves();
                SupplyDrop();
                Ambience();
                break;
        }

        Overlaps.AddToScene();
        Activate();
    }

    #region Managers and cameras

    static void Managers()
    {
        UnitManager units = Add<UnitManager>(Root("UnitManager"));
        units.cgfDeathBlow.LibName = Assets.LibEffects;
        units.cgfDeathBlow.Name = "DeathBlow";

        AssetPrefabManager prefabs = Add<AssetPrefabManager>(Root("AssetPrefabManager"));
        prefabs.AssetLibrarys = new List<AssetPrefabLibrary>(Assets.PrefabLibraries);

        AssetSoundManager sounds = Add<AssetSoundManager>(Root("AssetSoundManager"));
        sounds.SoundPrefab = Assets.SoundPrefab;
        sounds.MaxSounds = 24;
        sounds.AssetLibrarys = new List<AssetSoundLibrary>(Assets.SoundLibraries);
    }

    /// <summary>
    /// The default camera frames the arena; the gameplay camera frames the target group of what
    /// the spawn configs registered with the focus manager have spawned.
    /// </summary>
    static void Cameras()
    {
        GameObject go = Root("Cameras");
        CMGameplayManager gameplay = Add<CMGameplayManager>(go);
        Add<CMFocusSpawnManager>(go);
        gameplay.gameplayCameraDefault = VirtualCamera(go, "CM Default", 10, new Vector3(0f, 2f, -14f));
        gameplay.gameplayCameraDefault.Follow = Child(go, "CM Default Follow", new Vector3(0f, 2f, -14f)).transform;
        gameplay.gameplayCameraDefault.LookAt = Child(go, "CM Default LookAt", new Vector3(0f, 2f, 0f)).transform;
        PostFX(gameplay.gameplayCameraDefault);
        gameplay.gameplayTargetGroup = Add<CinemachineTargetGroup>(Child(go, "CM TargetGroup"));
        gameplay.gameplayCamera = VirtualCamera(go, "CM Gameplay", 0, new Vector3(0f, 2f, -12f));
        gameplay.gameplayCamera.Follow = gameplay.gameplayTargetGroup.transform;
        gameplay.gameplayCamera.LookAt = gameplay.gameplayTargetGroup.transform;
        PostFX(gameplay.gameplayCamera);
        gameplay.targetGhost = Assets.TargetGhost;
    }

    /// <summary>
    /// The free-look capture camera (F9 on and off, F10 lock, F11 follow, 1 to 5 time scale),
    /// screenshots on F12, lazers hidden on Home, and the cursor hidden a while after the mouse
    /// stops. The scene starts with free look off.
    /// </summary>
    static DisableLazers CaptureCamera()
    {
        GameObject go = Root("CaptureCamera", new Vector3(0f, 2f, -14f));
        CaptureCameraManager capture = Add<CaptureCameraManager>(go);
        Set(capture, "isEnabled", false);
        // The cursor is left to CursorVisableSettings rather than locked away every frame.
        capture.lockCursor = false;
        capture.virtualCamera = VirtualCamera(go, "CM Capture", 0, Vector3.zero);
        capture.customRaycast = Add<CustomRaycast>(go);
        capture.customRaycast.MaxDistance = 50f;
        capture.focus = Child(go, "Focus", new Vector3(0f, 0f, 10f)).transform;
        capture.focusObject = Child(capture.focus.gameObject, "FocusMarker");
        Add<Screenshot>(go);
        DisableLazers lazers = Add<DisableLazers>(go);
        CursorVisableSettings cursor = Add<CursorVisableSettings>(go);
        cursor.cursorVisableTimer = NewTimer(Child(go, "CursorTimer"), 3f);
        On(cursor.cursorVisableTimer.OnTimer, cursor, "EnableCursor", false);

        // A lazer pointer whose dot hides with the lazers.
        GameObject lazerObject = Root("Lazer", new Vector3(-2f, 6f, 0f));
        Lazer lazer = Add<Lazer>(lazerObject);
        lazer.lazer = Add<LineRenderer>(lazerObject);
        lazer.lazer.sharedMaterial = Material("Lazer");
        GameObject target = Child(lazerObject, "LazerTarget", new Vector3(4f, -6f, 0f));
        Add<LineRenderer>(target).sharedMaterial = Material("LazerTarget");
        Child(target, "LazerDot");
        lazer.target = target.transform;
        return lazers;
    }

    /// <summary>
    /// The pause menu (Start or Escape), the loading panel and one status text per player slot.
    /// </summary>
    static GameCanvasManager Canvas()
    {
        GameObject go = Root("GameCanvas");
        GameCanvasManager canvas = Add<GameCanvasManager>(go);
        canvas.menuPanel = Child(go, "PauseMenu");
        canvas.menuHelpText = Text(canvas.menuPanel, "MenuHelpText");
        canvas.resumeButton = Button(canvas.menuPanel, "ResumeButton", canvas, "MenuResumeButtonEvent");
        canvas.rematchButton = Button(canvas.menuPanel, "RematchButton", canvas, "MenuRematchButtonEvent");
        Button(canvas.menuPanel, "MainMenuButton", canvas, "MenuMainMenuButtonEvent");
        canvas.loadingPanel = Child(go, "Loading");
        Text(canvas.loadingPanel, "LoadingText", "Loading...");
        canvas.PlayersText = new TMPro.TextMeshProUGUI[4];
        for (int i = 0; i < 4; i++)
            canvas.PlayersText[i] = Text(go, "P" + (i + 1) + "Text");
        return canvas;
    }

    static void Level()
    {
        GameObject go = Root("Level");
        Box(Child(go, "Floor", new Vector3(0f, -1.5f, 0f)), new Vector3(30f, 1f, 4f));
        Assets.Mesh(go.transform.GetChild(0).gameObject, "Floor");
        Box(Child(go, "Ceiling", new Vector3(0f, 10f, 0f)), new Vector3(30f, 1f, 4f));
        Box(Child(go, "WallLeft", new Vector3(-12f, 4f, 0f)), new Vector3(1f, 12f, 4f));
        Box(Child(go, "WallRight", new Vector3(12f, 4f, 0f)), new Vector3(1f, 12f, 4f));
        // Metal spikes: a hard landing on them breaks bones.
        GameObject spikes = Child(go, "Spikes", new Vector3(0f, -0.8f, 0f));
        Box(spikes, new Vector3(2f, 0.4f, 2f)).sharedMaterial = Assets.Metal;
        Assets.Mesh(spikes, "Spikes");
    }

    #endregion

    #region Players

    /// <summary>
    /// A player slot: Select spawns the slot's body; after a death or despawn the delay timer lets
    /// the slot spawn again.
    /// </summary>
    static PlayerSpawn Spawn(int index)
    {
        GameObject go = Root("PlayerSpawn" + (index + 1), SpawnPositions[index]);
        PlayerSpawn spawn = Add<PlayerSpawn>(go);
        spawn.PlayerID = (GameManager.Players)index;
        Assets.Config(go, Assets.LibUnits, "Player" + (index + 1));
        Timer delay = NewTimer(go, 3f);
        On(delay.OnTimer, spawn, "set_SafeToSpawn", true);
        Set(spawn, "delayTimer", delay);
        return spawn;
    }

    /// <summary>
    /// Free for all: one goal per player. Teams: player 1's goal is team 1's and player 2's is
    /// team 2's; players 3 and 4 hold goal records without a trigger, related to their team's
    /// goal and with it as override, so their score and respawn delay follow the team's.
    /// </summary>
    static ScoreArea[] ScoreAreas(GameProfile.GameMode mode)
    {
        bool teams = mode == GameProfile.GameMode.Teams;
        ScoreArea[] areas = new ScoreArea[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject go = Root("ScoreArea" + (i + 1), GoalPositions[i]);
            ScoreArea area = Add<ScoreArea>(go);
            area.scoreSound = Assets.SoundConfig(go, "ScoreSound", "Score");
            area.winnerSound = Assets.SoundConfig(go, "WinnerSound", "Winner");
            areas[i] = area;
            if (teams && i >= 2)
            {
                // The team's goal also scores this record, silently.
                area.scoreAreaOverride = areas[i - 2];
                areas[i - 2].relatedScoreAreas = new[] { area };
                continue;
            }
            Box(go, new Vector3(2f, 2f, 2f), true);
            for (int l = 0; l < 3; l++)
                area.lights.Add(Assets.Mesh(Child(go, "Light" + (l + 1), new Vector3(-0.5f + 0.5f * l, 1.2f, 0f)), "GoalLight"));
            area.lightScoreArea = Lamp(go, "Lamp", Color.white);
            area.isActiveEmitRenderers.Add(Assets.Mesh(Child(go, "Frame"), "GoalFrame"));
        }
        return areas;
    }

    static void Profiles(GameManager manager, PlayerSpawn[] spawns, ScoreArea[] areas, GameProfile.GameMode mode)
    {
        GameObject board = Root("Scoreboard");
        for (int i = 0; i < 4; i++)
        {
            GameManager.PlayerProfile profile = new GameManager.PlayerProfile();
            Defaults(profile);
            profile._unitProfile = Assets.PlayerProfiles[i];
            profile.PlayerSpawn = spawns[i];
            if (areas.Length > 0)
                profile.playerComponents.ScoreArea = areas[i];
            // A banner shows for a joined player, an empty slot marker for the others.
            profile.playerComponents.IsActiveGameObjects.Add(Child(board, "P" + (i + 1) + "Banner"));
            profile.playerComponents.NotActiveGameObjects.Add(Child(board, "P" + (i + 1) + "Empty"));
            manager.playerProfiles.Add(profile);
        }
    }

    #endregion

    #region Capture the flag

    /// <summary>
    /// The goal resource appears at a random location when play starts and again two seconds
    /// after each delivery.
    /// </summary>
    static void Resources()
    {
        GameObject go = Root("ResourceSpawner", new Vector3(0f, 2f, 0f));
        ResourceSpawner spawner = Add<ResourceSpawner>(go);
        spawner.spawnablePrefabConfigResource = Assets.Config(Child(go, "ResourceConfig"), Assets.LibResources, "GoalResource");
        spawner.spawnablePrefabConfigResource.Loop = true;
        spawner.spawnablePrefabConfigResource.LoopDelay = 2f;
        spawner.randomSpawnLocations = new[]
        {
            Child(go, "ResourceLocation1", new Vector3(0f, 0f, 0f)).transform,
            Child(go, "ResourceLocation2", new Vector3(-2f, 3f, 0f)).transform,
            Child(go, "ResourceLocation3", new Vector3(2f, 3f, 0f)).transform,
        };
    }

    #endregion

    #region Items

    /// <summary>
    /// A switch beside player 1's spawn: stepping on it (a player part entering its trigger)
    /// spawns a random item within reach of player 1's hands; it resets when the item despawns.
    /// </summary>
    static void ItemSpawner()
    {
        GameObject go = Root("ItemSpawner", SpawnPositions[0] + new Vector3(1.2f, 0f, 0f));
        ButtonSpawner buttonSpawner = Add<ButtonSpawner>(go);
        SpawnableItems items = Add<SpawnableItems>(go);
        items.assetPrefabLibraries.Add(Assets.ItemLibrary);
        items.spawnablePrefabConfig = Add<SpawnablePrefabConfig>(Child(go, "ItemSpawnPoint"));
        items.inActiveDespawnTime = 30f;
        items.timer = NewTimer(Child(go, "DespawnTimer"), 30f);
        On(items.timer.OnTimer, items.spawnablePrefabConfig, "DespawnLastSpawned");

        SwitchButton button = Switch(go, "ItemSwitch", new Vector3(0f, -1f, 0f));
        On(button.OnEvent, items, "RandomlyPickOne");
        buttonSpawner.switchButton = button;
        buttonSpawner.spawnableItems = items;
        buttonSpawner.liteRenderers = new Renderer[] { Assets.Mesh(Child(go, "Lite"), "Lite") };
    }

    /// <summary>
    /// A toggle switch pressed by a player part entering its trigger. Idle (dark) until play
    /// starts, then Off until pressed; On latches until reset.
    /// </summary>
    static SwitchButton Switch(GameObject parent, string name, Vector3 position)
    {
        GameObject go = Child(parent, name, position);
        SwitchButton button = Add<SwitchButton>(go);
        button.buttonMesh = Assets.Mesh(go, "SwitchIdle");
        button.buttonLight = Lamp(go, "SwitchLight", Color.white, false);
        button.idleMaterial = Material("SwitchIdle");
        button.onMaterial = Material("SwitchOn");
        button.offMaterial = Material("SwitchOff");
        button.onLightColor = Color.green;
        button.offLightColor = Color.red;
        Timer reset = NewTimer(go, 10f);
        On(reset.OnTimer, button, "ResetButton");
        Box(go, new Vector3(1f, 0.5f, 1f), true);
        TriggerEventTrigger trigger = Add<TriggerEventTrigger>(go);
        trigger.Tags.Add("Player");
        On(trigger.TriggerEnter, button, "SetOn");
        On(button.OnEvent, Assets.SoundConfig(go, "SwitchSound", "Switch"), "SimplySpawn");
        return button;
    }

    #endregion

    #region AI

    static void Waypoints()
    {
        GameObject go = Root("Waypoints", new Vector3(0f, 0f, 0f));
        Add<WaypointGraph>(go);
        Child(go, "Waypoint1", new Vector3(-4f, 0f, 0f));
        Child(go, "Waypoint2", new Vector3(0f, 4f, 0f));
        Child(go, "Waypoint3", new Vector3(4f, 0f, 0f));
    }

    /// <summary>
    /// An AI opponent (a ranged robot) joins half a minute into play, then one at a time: again
    /// 10 to 15 seconds after it dies.
    /// </summary>
    static void BalanceAI()
    {
        GameObject go = Root("AISpawner", new Vector3(0f, 6f, 0f));
        BalanceAIUnitSpawner spawner = Add<BalanceAIUnitSpawner>(go);
        spawner.spawnablePrefabConfigUnit = Assets.Config(Child(go, "AIConfig"), Assets.LibAI, "Ranged");
        spawner.randomSpawnLocations = new[] { Child(go, "AILocation1", new Vector3(-3f, 0f, 0f)).transform, Child(go, "AILocation2", new Vector3(3f, 0f, 0f)).transform };
        spawner.safetyTime = 20f;
        spawner.minTime = 10f;
        spawner.maxTime = 15f;
        spawner.safetyTimer = NewTimer(Child(go, "SafetyTimer"), 20f);
        On(spawner.safetyTimer.OnTimer, spawner, "SetSafetyOff");
        spawner.spawnTimer = NewTimer(Child(go, "SpawnTimer"), 10f);
        On(spawner.spawnTimer.OnTimer, spawner, "SpawnUnit");
    }

    static void Waves()
    {
        GameObject go = Root("WaveSpawner", new Vector3(0f, 6f, 0f));
        SurvivalAIUnitSpawner spawner = Add<SurvivalAIUnitSpawner>(go);
        spawner.survivalProfile = Assets.SurvivalProfile;
        spawner.spawnablePrefabConfigUnit = Assets.Config(Child(go, "AIConfig"), Assets.LibAI, "Zombie");
        spawner.randomSpawnLocations = new[] { Child(go, "AILocation1", new Vector3(-4f, 0f, 0f)).transform, Child(go, "AILocation2", new Vector3(4f, 0f, 0f)).transform };
        spawner.spawnTimer = NewTimer(Child(go, "SpawnTimer"), 2f);
        On(spawner.spawnTimer.OnTimer, spawner, "SpawnUnit");

        GameObject points = Root("InterestPoints");
        Add<InterestPoints>(points);
        Child(points, "Interest1", new Vector3(-5f, 0f, 0f));
        Child(points, "Interest2", new Vector3(5f, 0f, 0f));
        Child(points, "Interest3", new Vector3(0f, 5f, 0f));
    }

    /// <summary>
    /// A gun dropped at the start, which the gameplay camera frames.
    /// </summary>
    static void SupplyDrop()
    {
        GameObject go = Root("SupplyDrop", new Vector3(0f, 1f, 0f));
        Assets.Config(go, Assets.LibItems, "Gun");
        Add<AddSpawnToCamera>(go);
    }

    /// <summary>
    /// Wind heard everywhere (2D): from the start, and again four seconds after each gust ends.
    /// </summary>
    static void Ambience()
    {
        SpawnableSoundConfig wind = Assets.SoundConfig(Root("Ambience"), "Wind", "Wind");
        wind.SpawnOnStart = true;
        wind.Loop = true;
        wind.LoopDelay = 4f;
    }

    #endregion

    #region Free for all set pieces

    /// <summary>
    /// Blast doors open when both their switches are on: space forces on, emergency lights spin,
    /// the listener goes muffled and the level's gravity fields switch off. They close again after
    /// eight seconds and the switches reset.
    /// </summary>
    static void BlastDoors()
    {
        GameObject gravity = Root("LevelGravity");
        LevelGravityManager gravityManager = Add<LevelGravityManager>(gravity);
        gravityManager.Cgfs.Add(Add<CGF>(Child(gravity, "GravityField1", new Vector3(-4f, 5f, 0f))));
        gravityManager.Cgfs.Add(Add<CGF>(Child(gravity, "GravityField2", new Vector3(4f, 5f, 0f))));

        GameObject go = Root("BlastDoors", new Vector3(0f, 8f, 0f));
        BlastDoors doors = Add<BlastDoors>(go);
        GameObject doorObject = Child(go, "BlastDoor");
        Door door = Add<Door>(doorObject);
        door.doorProperties.Add(DoorPanel(doorObject, "DoorLeft", -1f, -3f));
        door.doorProperties.Add(DoorPanel(doorObject, "DoorRight", 1f, 3f));
        Set(doors, "door", door);
        Timer open = NewTimer(Child(go, "OpenTimer"), 8f);
        On(open.OnTimer, doors, "CloseDoor");
        On(open.OnTimer, doors, "SetSwitchStateReset");
        Set(doors, "openTimer", open);
        GameObject forces = Child(go, "SpaceForces");
        Add<CGF>(forces).ForcePower = -20f;
        forces.SetActive(false);
        Set(doors, "forces", forces);
        Set(doors, "doorSound", Assets.SoundConfig(go, "DoorSound", "Door"));
        Set(doors, "emergencyLight", new[] { EmergencyLight(go, "EmergencyLight1", new Vector3(-4f, 1f, 0f)), EmergencyLight(go, "EmergencyLight2", new Vector3(4f, 1f, 0f)) });
        SwitchButton first = Switch(go, "BlastSwitch1", new Vector3(-8f, -1f, 0f));
        SwitchButton second = Switch(go, "BlastSwitch2", new Vector3(8f, -1f, 0f));
        // A switch pressed alone lets go again after ten seconds.
        first.ResetTimer = 10f;
        second.ResetTimer = 10f;
        On(first.OnEvent, doors, "CheckDoorSwitches");
        On(second.OnEvent, doors, "CheckDoorSwitches");
        Set(doors, "switchButtons", new[] { first, second });
    }

    static Door.DoorPropertie DoorPanel(GameObject door, string name, float closed, float open)
    {
        GameObject panel = Child(door, name, new Vector3(closed, 0f, 0f));
        Box(panel, new Vector3(2f, 2f, 1f));
        Assets.Mesh(panel, "DoorPanel");
        return new Door.DoorPropertie { door = panel.transform, direction = new VectorBool { X = true }, closeValue = closed, openValue = open };
    }

    static EmergencyLight EmergencyLight(GameObject parent, string name, Vector3 position)
    {
        GameObject go = Child(parent, name, position);
        EmergencyLight light = Add<EmergencyLight>(go);
        light.lightPivot = Child(go, "Pivot");
        Add<RotateAround>(light.lightPivot);
        light.lgihtMeshRenderer = Assets.Mesh(Child(go, "Bulb"), "EmergencyBulb");
        light.lightsUsed = new[] { Lamp(light.lightPivot, "Beam", Color.red) };
        light.onColor = Color.red;
        light.offColor = Color.black;
        light.rotate = true;
        return light;
    }

    /// <summary>
    /// A door held open while a player stands in its trigger.
    /// </summary>
    static void SideDoor()
    {
        GameObject go = Root("SideDoor", new Vector3(-10f, 7f, 0f));
        Door door = Add<Door>(go);
        GameObject panel = Child(go, "SideDoorPanel");
        Box(panel, new Vector3(1f, 3f, 1f));
        door.doorProperties.Add(new Door.DoorPropertie { door = panel.transform, direction = new VectorBool { X = true }, closeValue = 0f, openValue = 1.5f });
        GameObject triggerObject = Child(go, "SideDoorTrigger", new Vector3(1.5f, 0f, 0f));
        Box(triggerObject, new Vector3(2f, 3f, 2f), true);
        DoorTrigger trigger = Add<DoorTrigger>(triggerObject);
        trigger.door = door;
        trigger.Tags.Add("Player");
        On(trigger.onEnable, Assets.SoundConfig(go, "SideDoorSound", "Door"), "SimplySpawn");
    }

    /// <summary>
    /// A lift that rises while a player stands on its hold switch and sinks when they step off.
    /// </summary>
    static void Lift()
    {
        GameObject go = Root("Lift", new Vector3(10f, -1f, 0f));
        ToggleTransforms lift = Add<ToggleTransforms>(go);
        GameObject platform = Child(go, "LiftPlatform");
        Box(platform, new Vector3(2f, 0.2f, 2f));
        lift.toggleProperties.Add(new ToggleTransforms.TogglePropertie { target = platform.transform, direction = new VectorBool { Y = true }, disableValue = 0f, enableValue = 4f });
        GameObject switchObject = Child(go, "LiftSwitch", new Vector3(-2f, 0f, 0f));
        SwitchButton button = Add<SwitchButton>(switchObject);
        button._buttonType = SwitchButton.ButtonType.Hold;
        button.buttonMesh = Assets.Mesh(switchObject, "SwitchIdle");
        button.buttonLight = Lamp(switchObject, "LiftSwitchLight", Color.white, false);
        button.idleMaterial = Material("SwitchIdle");
        button.onMaterial = Material("SwitchOn");
        button.offMaterial = Material("SwitchOff");
        On(button.OnEvent, lift, "set_Enable", true);
        On(button.OffEvent, lift, "set_Enable", false);
        Box(switchObject, new Vector3(1f, 0.5f, 1f), true);
        TriggerEventTrigger trigger = Add<TriggerEventTrigger>(switchObject);
        trigger.Tags.Add("Player");
        On(trigger.TriggerEnter, button, "SetOn");
        On(trigger.TriggerExit, button, "SetOff");
    }

    /// <summary>
    /// A speaker playing a ten-second jingle from the start, its light and screen glowing with the
    /// loudness; it clicks when the jingle ends.
    /// </summary>
    static void Speaker()
    {
        GameObject go = Root("Speaker", new Vector3(0f, 9f, 1f));
        AudioSource source = Source(go, false, Assets.SpeakerClip);
        AudioEventTrigger trigger = Add<AudioEventTrigger>(go);
        trigger.audioSource = source;
        trigger.PlaySoundOnStart = true;
        On(trigger.OnFinishPlayEvent, Assets.SoundConfig(go, "SpeakerClick", "Switch"), "SimplySpawn");
        LightAudioSource lightAudio = Add<LightAudioSource>(go);
        lightAudio.enable = true;
        lightAudio.audioSource = source;
        lightAudio.audioLight = Lamp(go, "SpeakerLight", Color.cyan);
        EmissionAudioSource emission = Add<EmissionAudioSource>(go);
        emission.enable = true;
        emission.audioSource = source;
        emission.audioRenderer = Assets.Mesh(Child(go, "SpeakerScreen"), "SpeakerScreen");
        emission.audioRenderer.sharedMaterial.SetColor("_EmissionColor", Color.cyan);
    }

    /// <summary>
    /// A volume in the middle of the arena: the first player part in it takes a close camera and
    /// half-speed time until it leaves.
    /// </summary>
    static void SlowMotionZone()
    {
        GameObject go = Root("SlowMotionZone", new Vector3(0f, 5f, 0f));
        Box(go, new Vector3(3f, 3f, 3f), true);
        CMVolumeFocus focus = Add<CMVolumeFocus>(go);
        focus.volumeCamera = VirtualCamera(go, "CM Volume", 0, new Vector3(0f, 0f, -6f));
        focus.triggerPriority = 20;
        focus.useFollow = true;
        focus.useLookAt = true;
        focus.useTimescale = true;
        focus.newTimescale = 0.5f;
    }

    #endregion

    #region Teams set pieces

    /// <summary>
    /// A three by three grid of walls: empty until play starts, then every ten seconds one of
    /// the layouts builds up cell by cell.
    /// </summary>
    static void Grid()
    {
        GameObject go = Root("GridMap", new Vector3(-2f, 8f, 2f));
        GridMap grid = Add<GridMap>(go);
        Timer timer = NewTimer(go, 10f, true);
        On(timer.OnTimer, grid, "ConstructMap");
        grid.gridPrefab = Assets.GridWall;
        grid.gridPrefabSize = 2f;
        grid.customGridMaster = Assets.GridMaster;
        grid.customGrids = Assets.GridLayouts;
        grid.ignoreList = new Vector2[0];
    }

    /// <summary>
    /// The scripted corner below the arena: a platform raised by a pad, a ball whose speed and
    /// hits make sounds, a zone that switches layers, a tractor zone, a scanner, crates dropped on
    /// start, a sign scaled by distance, fading glows and decals, and a paint jet.
    /// </summary>
    static void Playground(DisableLazers lazers)
    {
        GameObject go = Root("Playground", new Vector3(0f, -6f, 0f));

        CommandLineArgsTrigger args = Add<CommandLineArgsTrigger>(Child(go, "ArgsTrigger"));
        CommandLineArgsTrigger.ArgAction noLazers = new CommandLineArgsTrigger.ArgAction();
        Defaults(noLazers);
        noLazers.name = "--no-lazers";
        On(noLazers.actionFound, lazers, "set_NoLazers", true);
        args.argsEvents.Add(noLazers);

        GameObject platform = Child(go, "Platform", new Vector3(-6f, 0f, 0f));
        ToggleTransforms toggle = Add<ToggleTransforms>(platform);
        GameObject top = Child(platform, "PlatformTop");
        Box(top, new Vector3(2f, 0.2f, 2f));
        toggle.toggleProperties.Add(new ToggleTransforms.TogglePropertie { target = top.transform, direction = new VectorBool { Y = true }, disableValue = 0f, enableValue = 2f });
        GameObject beacon = Child(platform, "Beacon", new Vector3(0f, 3f, 0f));
        OnEnableEventTrigger onEnable = Add<OnEnableEventTrigger>(beacon);
        On(onEnable.OnEnableEvent, Assets.SoundConfig(platform, "BeaconSound", "Switch"), "SimplySpawn");
        beacon.SetActive(false);
        StringEventTrigger events = Add<StringEventTrigger>(Child(platform, "PlatformEvents"));
        events.events.Add(StringAction("raise", toggle, "set_Enable", true, beacon));
        events.events.Add(StringAction("lower", toggle, "set_Enable", false, beacon));
        GameObject pad = Child(platform, "PlatformPad", new Vector3(2f, 0f, 0f));
        Box(pad, new Vector3(1f, 0.5f, 1f), true);
        TriggerEventTrigger padTrigger = Add<TriggerEventTrigger>(pad);
        padTrigger.Tags.Add("Player");
        On(padTrigger.TriggerEnter, events, "TriggerEvent", "raise");
        On(padTrigger.TriggerExit, events, "TriggerEvent", "lower");

        GameObject ball = Child(go, "Ball", new Vector3(-2f, 0f, 0f));
        Add<Rigidbody>(ball);
        Sphere(ball, 0.3f);
        Add<LockRotation>(ball);
        SpawnableSoundConfig impactSound = Assets.SoundConfig(ball, "BallSound", "Impact");
        VelocityEventTrigger velocity = Add<VelocityEventTrigger>(ball);
        velocity.MinVelocity = 0f;
        velocity.MaxVelocity = 10f;
        VelocityEventTrigger.VelocityEvent fast = new VelocityEventTrigger.VelocityEvent { velocityValue = 0.5f };
        Defaults(fast);
        On(fast.velocityEnterEvent, impactSound, "SimplySpawn");
        velocity.VelocityEvents.Add(fast);
        VelocityHitEventTrigger hit = Add<VelocityHitEventTrigger>(ball);
        hit.UseMaxVelocityEvent = true;
        On(hit.MaxVelocityEvent, impactSound, "SimplySpawn");
        PhysicMaterialEventTrigger material = Add<PhysicMaterialEventTrigger>(ball);
        PhysicMaterialEventTrigger.PhysicPropertie onMetal = new PhysicMaterialEventTrigger.PhysicPropertie { _physicMaterial = Assets.Metal };
        Defaults(onMetal);
        On(onMetal.PhysicMaterialEvent, Assets.SoundConfig(ball, "BallMetalSound", "Impact"), "SimplySpawn");
        material._physicPropertie.Add(onMetal);

        GameObject layerZone = Child(go, "LayerZone", new Vector3(2f, 0f, 0f));
        Box(layerZone, new Vector3(2f, 2f, 2f), true);
        TriggerLayerSwitch layerSwitch = Add<TriggerLayerSwitch>(layerZone);
        layerSwitch.CheckOnTriggerEnter = true;
        layerSwitch.CheckLayer = GameManager.GravityLayers.Projectile;
        layerSwitch.ExitLayer = GameManager.GravityLayers.Default;
        Add<ReTest>(layerZone);

        GameObject tractor = Child(go, "Tractor", new Vector3(6f, 0f, 0f));
        Box(tractor, new Vector3(2f, 2f, 2f), true);
        Set(Add<FollowArea>(tractor), "Target", Child(tractor, "TractorPoint", new Vector3(0f, 2f, 0f)).transform);

        GameObject scanner = Child(go, "Scanner", new Vector3(-8f, 2f, 0f));
        Add<CustomRaycast>(scanner).MaxDistance = 20f;
        FollowRaycast follow = Add<FollowRaycast>(scanner);
        follow.UsedTransform = Child(go, "ScanDot").transform;
        follow._lostHitType = FollowRaycast.LostHitType.MaxDistance;

        GameObject crates = Child(go, "Crates");
        AreaSpawner area = Add<AreaSpawner>(crates);
        Assets.Config(crates, Assets.LibItems, "Grenade");
        area.spawnAmount = 2;
        area.x = new Vector2(-4f, 4f);
        area.y = new Vector2(-5f, -5f);
        area.z = new Vector2(0f, 0f);

        Add<ScaleBetween>(Child(go, "Sign", new Vector3(0f, 3f, 0f)));
        GameObject glow = Child(go, "Glow", new Vector3(0f, 2f, 1f));
        Assets.Mesh(glow, "Glow");
        Add<EmissionColorFade>(glow);
        // A glowing mark on the beacon: it fades each time the beacon lights, and is gone once
        // the beacon goes dark.
        GameObject scorch = Child(beacon, "Scorch", new Vector3(0f, -0.5f, 0f));
        ProjectionRenderer projection = Add<ProjectionRenderer>(scorch);
        projection.Properties = new[] { new ProjectionProperty { name = "Emission", value = 20f } };
        Add<DecalMonitor>(scorch).projectionRenderer = projection;
        Add<EmissionDecalFade>(scorch).decal = projection;
        GameObject smoke = Child(go, "Smoke", new Vector3(8f, 0f, 0f));
        Add<ParticleSystemRenderer>(smoke).sharedMaterial = Material("Smoke");
        Add<ParticleSystem>(smoke);
        Add<DisableBlurOnParticleSystem>(smoke);

        // Paint from the jet leaves decals where it lands (its decal config three levels down).
        GameObject jet = Child(go, "PaintJet", new Vector3(-4f, 2f, 0f));
        Add<ParticleSystemRenderer>(jet).sharedMaterial = Material("Paint");
        Add<ParticleSystem>(jet);
        Add<ParticleSpawnConfig>(jet).particleDecal = Assets.Config(Child(Child(jet, "Nozzle"), "DecalConfig"), Assets.LibEffects, "PaintDecal");

        GameObject landmark = Child(go, "Landmark", new Vector3(0f, 4f, 0f));
        Add<AddTransformToCamera>(landmark);
    }

    static StringEventTrigger.StringAction StringAction(string name, Object target, string method, bool argument, GameObject beacon)
    {
        StringEventTrigger.StringAction action = new StringEventTrigger.StringAction { name = name };
        Defaults(action);
        On(action.action, target, method, argument);
        On(action.action, beacon, "SetActive", argument);
        return action;
    }

    #endregion

    static Timer NewTimer(GameObject go, float time, bool repeat = false) => SceneParts.Timer(go, time, repeat);
}
