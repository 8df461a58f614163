// Example host: runs the game from text commands (one per line) and prints one short line for each
// thing a player would see or hear change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Cinemachine;
using RalnoVex;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Commands: wait, frame, press, release, axis, key, keydown, keyup, mouse, mousemove, touch,
/// enter, exit, move, push, particle, click, load (see Program.cs). Each runs at least one frame; after every
/// frame the session compares what is shown with the frame before and prints the differences.
/// </summary>
public sealed class Session : IDisposable
{
    /// <summary>
    /// Numbers are parsed and formatted with the invariant culture, so "0.5" reads and prints the
    /// same whatever the machine's locale.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    /// <summary>
    /// The engine's frame: 0.02 unscaled seconds.
    /// </summary>
    public const float FrameSeconds = 0.02f;

    readonly TextWriter output;
    /// <summary>
    /// The last line printed or recorded for each key, such as "menu", "score0" or "lazer" plus an
    /// instance ID. Poll compares each new line with it to decide what to print.
    /// </summary>
    readonly Dictionary<string, string> shown = new Dictionary<string, string>();
    /// <summary>
    /// Names of windows currently reported as active. A name leaves the set when its window stops
    /// being active, so it prints again on its next activation. Windows that share a name share one
    /// entry.
    /// </summary>
    readonly HashSet<string> windows = new HashSet<string>();
    /// <summary>
    /// Texts reported changed and not yet printed. A text stays here across frames until it can be
    /// seen.
    /// </summary>
    readonly List<TMP_Text> changedTexts = new List<TMP_Text>();
    /// <summary>
    /// The last line printed for each text, used to skip repeats and countdown ticks within the
    /// same second.
    /// </summary>
    readonly Dictionary<TMP_Text, string> printedTexts = new Dictionary<TMP_Text, string>();
    /// <summary>
    /// How many of EngineHost.OpenedUrls have already been printed; Poll prints the rest in order.
    /// </summary>
    int urlsPrinted;
    /// <summary>
    /// Set by OnSceneLoaded so the frame in which a scene loads skips its poll.
    /// </summary>
    bool loadedInFrame;

    /// <summary>
    /// The handlers go onto static events, which hold this session until Dispose removes them.
    /// Program's using block calls Dispose when input ends.
    /// </summary>
    public Session(TextWriter output)
    {
        this.output = output;
        EngineHost.SceneLoaded += OnSceneLoaded;
        TMP_Text.TextChanged += OnTextChanged;
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig += OnSpawn;
        SpawnableSoundConfig.OnSpawnFromPrefabConfig += OnSound;
        UnitManager.OnUnitDeath += OnDeath;
        UnitManager.OnUnitGrabHand += OnGrab;
        UnitManager.OnUnitReleaseHand += OnRelease;
    }

    public void Dispose()
    {
        EngineHost.SceneLoaded -= OnSceneLoaded;
        TMP_Text.TextChanged -= OnTextChanged;
        SpawnablePrefabConfig.OnSpawnFromPrefabConfig -= OnSpawn;
        SpawnableSoundConfig.OnSpawnFromPrefabConfig -= OnSound;
        UnitManager.OnUnitDeath -= OnDeath;
        UnitManager.OnUnitGrabHand -= OnGrab;
        UnitManager.OnUnitReleaseHand -= OnRelease;
    }

    /// <summary>
    /// Registers the scenes, loads one (the main menu by default) and runs its first frame.
    /// </summary>
    public void Start(int scene = Scenes.Menu)
    {
        Scenes.Register();
        // Trigger pairs kept in Overlaps' static list are cleared before the first frame, so no
        // stays run for objects of an earlier run.
        Overlaps.Clear();
        Rewired.ReInput.Reset();
        // URLs opened before the session starts are counted as printed, so only later ones appear.
        urlsPrinted = EngineHost.OpenedUrls.Count;
        // Started in an arena: its mode is set as the menu would (arena indices follow the modes).
        if (scene != Scenes.Menu)
            Assets.GameProfile.gameMode = (GameProfile.GameMode)scene;
        // The index goes to Load as text and takes its integer path.
        Load(scene.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// One frame, then the differences it made.
    /// </summary>
    public void Frame()
    {
        EngineHost.Frame();
        // A scene loaded at the end of this frame shows itself after its first frame, once its
        // objects have started.
        if (loadedInFrame)
            loadedInFrame = false;
        else
            Poll();
    }

    public void Frames(int count)
    {
        // The bound is at least one, so "frame 0" or a negative count still runs a single frame.
        for (int i = 0; i < System.Math.Max(count, 1); i++)
            Frame();
    }

    /// <summary>
    /// Frames until that much unscaled time has passed (as EngineHost.Frame counts them).
    /// </summary>
    public void Wait(float seconds)
    {
        // Example: 0.05 s gives ceil(2.5 - 0.0001) = 3 frames. The small subtraction stops an
        // exact multiple, whose float quotient can land a hair above a whole number, from gaining
        // an extra frame. A wait of 0 gives 0, and Frames still runs one.
        Frames((int)System.Math.Ceiling(seconds / FrameSeconds - 1e-4));
    }

    #region Commands

    /// <summary>
    /// Runs one line. Returns false (and prints an error line) when the line cannot be run.
    /// </summary>
    public bool Execute(string line)
    {
        List<string> words = Split(line);
        // Only the first word is checked, so a line is a comment when it starts with #. Blank
        // lines and comments count as run.
        if (words.Count == 0 || words[0].StartsWith("#"))
            return true;
        try
        {
            // Command names are case-insensitive; arguments keep their case.
            Run(words[0].ToLowerInvariant(), words);
            return true;
        }
        catch (CommandException e)
        {
            // Input errors carry their own message, which already names the command or the
            // problem.
            Print("error " + e.Message);
            return false;
        }
        catch (Exception e)
        {
            // Any other failure, such as an exception thrown while a frame runs, is prefixed with
            // the command word.
            Print("error " + words[0] + ": " + e.Message);
            return false;
        }
    }

    void Run(string command, List<string> w)
    {
        switch (command)
        {
            case "wait":
                Wait(Number(w, 1));
                break;
            case "frame":
                // A fractional count is truncated: "frame 2.7" runs 2 frames.
                Frames(w.Count > 1 ? (int)Number(w, 1) : 1);
                break;
            case "press":
            case "release":
                // The player number and action name are checked before the button changes. The
                // frame that follows lets the game's scripts read it.
                Rewired.ReInput.SetButton(PlayerIndex(w, 1), Word(w, 2), command == "press");
                Frame();
                break;
            case "axis":
                Rewired.ReInput.SetAxis(PlayerIndex(w, 1), Word(w, 2), Number(w, 3));
                Frame();
                break;
            case "key":
                // The key is down for one frame and up for the next, so "key" always costs two
                // frames.
                EngineHost.SetKey(Key(w, 1), true);
                Frame();
                EngineHost.SetKey(Key(w, 1), false);
                Frame();
                break;
            case "keydown":
            case "keyup":
                EngineHost.SetKey(Key(w, 1), command == "keydown");
                Frame();
                break;
            case "mouse":
                EngineHost.SetMouse(new Vector3(Number(w, 1), Number(w, 2), 0f));
                Frame();
                break;
            case "mousemove":
                EngineHost.SetMouseAxis("Mouse X", Number(w, 1));
                EngineHost.SetMouseAxis("Mouse Y", Number(w, 2));
                Frame();
                break;
            case "touch":
                // Leaving out the speed gives a contact at 0.
                EngineHost.Contact(FindObject(w, 1), FindObject(w, 2), w.Count > 3 ? Number(w, 3) : 0f);
                Frame();
                break;
            case "enter":
                Overlaps.Enter(FindObject(w, 1), FindObject(w, 2));
                Frame();
                break;
            case "exit":
                Overlaps.Exit(FindObject(w, 1), FindObject(w, 2));
                Frame();
                break;
            case "move":
                FindObject(w, 1).transform.position = new Vector3(Number(w, 2), Number(w, 3), Number(w, 4));
                Frame();
                break;
            case "push":
                // Spin is read only when all three spin numbers are given, that is more than seven
                // words; otherwise the body gets zero spin.
                Push(FindObject(w, 1), new Vector3(Number(w, 2), Number(w, 3), Number(w, 4)), w.Count > 7 ? new Vector3(Number(w, 5), Number(w, 6), Number(w, 7)) : Vector3.zero);
                Frame();
                break;
            case "particle":
                Particle(FindObject(w, 1), FindObject(w, 2));
                Frame();
                break;
            case "click":
                EngineHost.Click(FindObject(w, 1));
                Frame();
                break;
            case "load":
                // Load runs the scene's first frame itself, so no Frame follows here.
                Load(Word(w, 1));
                break;
            default:
                // Execute turns this into an "error unknown command ..." line.
                throw new CommandException("unknown command " + command);
        }
    }

    /// <summary>
    /// Loads a scene by build index or name now, then runs its first frame.
    /// </summary>
    void Load(string scene)
    {
        // A number is taken as a build index and anything else as a scene name, so "load 2" and
        // "load Teams" pick the same scene as Scenes registers them.
        if (int.TryParse(scene, NumberStyles.Integer, Invariant, out int index))
            EngineHost.LoadScene(index);
        else
            EngineHost.LoadScene(scene);
        // OnSceneLoaded sets this flag when it is raised. Clearing it after LoadScene makes the
        // following frame poll, so a scene loaded by command is reported after its first frame
        // rather than one frame later.
        loadedInFrame = false;
        Frame();
    }

    /// <summary>
    /// A hit from outside: the body takes that velocity (and spin), as the physics engine would give it.
    /// </summary>
    static void Push(GameObject go, Vector3 velocity, Vector3 spin)
    {
        Rigidbody body = go.GetComponent<Rigidbody>();
        if (body == null)
            throw new CommandException("no rigidbody on " + go.name);
        // Both values replace what the body had; nothing is added to its current motion.
        body.velocity = velocity;
        body.angularVelocity = spin;
    }

    /// <summary>
    /// The hit is placed at the other object's position, with a normal pointing from it toward the
    /// source and no velocity. The particle system may sit on the source or on one of its children.
    /// </summary>
    static void Particle(GameObject source, GameObject other)
    {
        ParticleSystem ps = source.GetComponentInChildren<ParticleSystem>();
        if (ps == null)
            throw new CommandException("no particle system on " + source.name);
        Vector3 point = other.transform.position;
        EngineHost.QueueParticleCollision(ps, other, point, (source.transform.position - point).normalized, Vector3.zero);
    }

    /// <summary>
    /// Marks bad input, so Execute can print its message as it stands.
    /// </summary>
    sealed class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }

    static string Word(List<string> w, int i)
    {
        // Example: "move Box 1 2" asks for word 4 and fails with "move: missing argument 4".
        if (i >= w.Count)
            throw new CommandException(w[0] + ": missing argument " + i);
        return w[i];
    }

    static float Number(List<string> w, int i)
    {
        // The float style allows a sign and an exponent, such as "-1" or "1e-2".
        if (!float.TryParse(Word(w, i), NumberStyles.Float, Invariant, out float value))
            throw new CommandException(w[0] + ": not a number: " + w[i]);
        return value;
    }

    /// <summary>
    /// Players are counted from 1, as the screen shows them; Rewired counts from 0.
    /// </summary>
    static int PlayerIndex(List<string> w, int i)
    {
        // The value is truncated before the range check: "2.9" is player 2 (Rewired index 1),
        // while "0.5" becomes 0 and is refused.
        int player = (int)Number(w, i);
        if (player < 1 || player > 4)
            throw new CommandException("players are 1 to 4");
        return player - 1;
    }

    static KeyCode Key(List<string> w, int i)
    {
        // Case is ignored, so "escape" and "Escape" name the same key.
        if (!Enum.TryParse(Word(w, i), true, out KeyCode key))
            throw new CommandException("unknown key " + w[i]);
        return key;
    }

    static GameObject FindObject(List<string> w, int i)
    {
        // Build.Find matches a single name or a path ending in it, and a clone is found by its
        // name without "(Clone)".
        GameObject go = Build.Find(Word(w, i));
        if (go == null)
            throw new CommandException("no object " + w[i]);
        return go;
    }

    /// <summary>
    /// Words split at spaces; "double quotes" keep a name with spaces together.
    /// </summary>
    public static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = new StringBuilder();
        bool quoted = false, any = false;
        // Example: click "Start Button" x gives click, Start Button and x. A quote inside a word
        // joins too, so ab"c d" gives abc d; an unclosed quote keeps the rest of the line
        // together.
        foreach (char c in line.Trim())
        {
            if (c == '"')
            {
                quoted = !quoted;
                // Marking the word as begun makes "" yield an empty word rather than nothing.
                any = true;
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (any)
                    words.Add(word.ToString());
                word.Clear();
                any = false;
            }
            else
            {
                word.Append(c);
                any = true;
            }
        }
        if (any)
            words.Add(word.ToString());
        return words;
    }

    #endregion

    #region Events

    void Print(string line)
    {
        output.WriteLine(line);
    }

    void OnSceneLoaded(string name)
    {
        // A new scene: what it shows is announced afresh; time scale carries over.
        shown.TryGetValue("timescale", out string timeScale);
        shown.Clear();
        // Time scale is never announced. Without this carried value, a change made across the load
        // would go unprinted; an unchanged value stays silent.
        if (timeScale != null)
            shown["timescale"] = timeScale;
        // Windows and texts already shown in the old scene print again when they appear in the new
        // one.
        windows.Clear();
        printedTexts.Clear();
        loadedInFrame = true;
        // The scene line comes before anything the new scene prints.
        Print("scene " + name);
    }

    void OnTextChanged(TMP_Text text)
    {
        // Each text is queued once, however often it changes before printing. Only its text at
        // print time is shown.
        if (!changedTexts.Contains(text))
            changedTexts.Add(text);
    }

    void OnSpawn(SpawnablePrefabConfig config)
    {
        // Only the last object the config spawned is reported.
        Transform spawned = config.LastSpawned;
        if (spawned == null)
            return;
        PlayerSpawn slot = config.GetComponent<PlayerSpawn>();
        Unit unit = spawned.GetComponent<Unit>();
        // The checks run in order and the first match wins. A player spawn slot on the config
        // comes first, then units, items and goal resources, then effects. Anything else prints
        // nothing.
        if (slot != null)
            Print("spawn Player " + ((int)slot.PlayerID + 1));
        else if (unit != null || spawned.GetComponent<UsableItem>() != null || spawned.CompareTag(GameManager.tag_GoalResource))
            Print("spawn " + (unit != null ? UnitName(unit) : Build.CleanName(spawned.name)));
        else if (spawned.GetComponent<ImpactEffect>() != null || spawned.GetComponent<SpecialEffect>() != null || spawned.GetComponent<Explosion>() != null || spawned.GetComponent<DecalEffect>() != null)
            Print("effect " + Build.CleanName(spawned.name));
        else if (spawned.GetComponent<LightFlash>() != null)
            Print("effect " + Build.CleanName(spawned.name));
    }

    void OnSound(SpawnableSoundConfig config)
    {
        // No line is printed unless the spawned object has an audio source with a clip.
        AudioSource source = config.LastSpawned != null ? config.LastSpawned.GetComponent<AudioSource>() : null;
        if (source != null && source.clip != null)
            Print("sound " + source.clip.name);
    }

    void OnDeath(UnitPart unitPart, Vector3 hitPoint, Vector3 hitNormal, float hitVelocity)
    {
        if (unitPart != null && unitPart.unit != null)
            Print("death " + UnitName(unitPart.unit));
    }

    void OnGrab(UnitPart unitPart, GameObject grab)
    {
        if (unitPart.unit != null && grab != null)
            Print("grab " + UnitName(unitPart.unit) + ": " + Build.CleanName(grab.name));
    }

    void OnRelease(UnitPart unitPart, GameObject release)
    {
        if (unitPart.unit != null && release != null)
            Print("release " + UnitName(unitPart.unit) + ": " + Build.CleanName(release.name));
    }

    static string UnitName(Unit unit)
    {
        // Players show as "Player N", counting from 1; other units show by their name without
        // "(Clone)".
        return unit is Player player ? "Player " + (player.PlayerId + 1) : Build.CleanName(unit.name);
    }

    #endregion

    #region Snapshot

    /// <summary>
    /// What the screen shows now, compared with the last frame. Announced values are printed when
    /// they first appear in a scene, the others only when they change.
    /// </summary>
    void Poll()
    {
        // Each entry holds a key, the line to print, and whether the line prints the first time
        // its key appears in this scene.
        List<(string Key, string Line, bool Announce)> now = new List<(string, string, bool)>();

        MainMenuManager menu = MainMenuManager.Instance;
        if (menu != null)
            now.Add(("menu", "menu " + menu._state, true));
        Characters(now);
        GameManager game = GameManager.Instance;
        // State, scores and winner lines appear only in scenes with a GameManager.
        if (game != null)
        {
            now.Add(("state", "state " + game._gameState, true));
            Scores(game, now);
        }
        // Example: 0.5 prints "timescale 0.5", 1 prints "timescale 1", and 0.33333 prints
        // "timescale 0.333".
        now.Add(("timescale", "timescale " + Time.timeScale.ToString("0.###", Invariant), false));
        MusicManager music = MusicManager.Instance;
        if (music != null)
        {
            now.Add(("music", "music " + music.MusicState, true));
            // The set in play, named by its high stem, which ends (and a new set starts) only in High.
            AudioSource high = music.highAudioSource;
            if (high != null && high.clip != null)
                now.Add(("track", "track " + high.clip.name + (high.isPlaying ? string.Empty : " ended"), true));
        }
        GameCanvasManager canvas = GameCanvasManager.Instance;
        if (canvas != null)
        {
            now.Add(("pause", canvas.MenuActive ? "pause shown" : "pause hidden", false));
            now.Add(("loading", canvas.loadingPanel.activeSelf ? "loading" : "loaded", false));
        }
        CaptureCameraManager capture = CaptureCameraManager.Instance;
        if (capture != null)
            now.Add(("capture", capture.IsEnabled ? "capture on" : "capture off", false));
        // Announced only when hidden, as a command-line option hides them from the start.
        DisableLazers lazers = Object.FindObjectOfType<DisableLazers>();
        if (lazers != null)
            now.Add(("lazers", lazers.NoLazers ? "lazers hidden" : "lazers shown", lazers.NoLazers));
        Listener listener = Listener.Instance;
        if (listener != null)
            now.Add(("listener", "listener " + listener._state, false));
        SurvivalAIUnitSpawner waves = SurvivalAIUnitSpawner.Instance;
        if (waves != null)
            now.Add(("wave", "wave " + waves.Wave, false));
        now.Add(("cursor", Cursor.visible ? "cursor shown" : "cursor hidden", false));
        // Keyed by instance ID, so lazers with the same name stay apart.
        foreach (Lazer lazer in Object.FindObjectsOfType<Lazer>())
            now.Add(("lazer" + lazer.GetInstanceID(), "lazer " + lazer.name + ": " + (LazerShown(lazer) ? "shown" : "hidden"), false));
        LiveCamera(now);
        Units(now);
        Devices(now);
        Graphics(now);
        if (EngineHost.QuitRequested)
            now.Add(("quit", "quit", true));

        // Window lines print before any value line of this frame.
        foreach (UIWindow window in Object.FindObjectsOfType<UIWindow>())
        {
            string name = window.name;
            if (window._state == UIWindow.State.Active)
            {
                if (windows.Add(name))
                    Print("window " + name);
            }
            else
            {
                windows.Remove(name);
            }
        }

        foreach (var entry in now)
        {
            // A key seen before prints only when its line differs. A new key prints only if
            // announced, so "menu" prints on a scene's first poll while "cursor" is recorded
            // silently and prints on its first change. Keys missing from this frame keep their
            // last line, and nothing prints when they vanish.
            if (shown.TryGetValue(entry.Key, out string before) ? before != entry.Line : entry.Announce)
                Print(entry.Line);
            shown[entry.Key] = entry.Line;
        }

        // Texts follow the value lines, and opened URLs come last.
        Texts();

        while (urlsPrinted < EngineHost.OpenedUrls.Count)
            Print("url " + EngineHost.OpenedUrls[urlsPrinted++]);
    }

    /// <summary>
    /// The character each joined player has on the selection screen.
    /// </summary>
    static void Characters(List<(string, string, bool)> now)
    {
        CharacterSelection selection = CharacterSelection.Instance;
        // Nothing is reported while the selection screen is inactive.
        if (selection == null || !selection.IsActive)
            return;
        foreach (CharacterSelection.PlayerSelectionProfile slot in selection.playerSelectionProfiles)
        {
            if (!slot.IsActive)
                continue;
            // Characters are looked up in the GameManager's profile by the slot's player ID. The
            // key is per player, so a new pick replaces the old line.
            foreach (GameProfile.PlayableCharacter character in GameManager.Instance._gameProfile.playableCharacters)
                if (character.PlayerID == slot.PlayerID && character.Charater != null)
                    now.Add(("character" + (int)slot.PlayerID, "character Player " + ((int)slot.PlayerID + 1) + ": " + character.Charater.name, true));
        }
    }

    static void Scores(GameManager game, List<(string, string, bool)> now)
    {
        // Score labels use the profile index: in teams, profile 0 prints "Team 1".
        bool teams = game._gameProfile.gameMode == GameProfile.GameMode.Teams;
        for (int i = 0; i < game.playerProfiles.Count; i++)
        {
            // In teams a goal that defers to another is only a record of its team's.
            ScoreArea area = game.playerProfiles[i].playerComponents.ScoreArea;
            if (area != null && !(teams && area.scoreAreaOverride != null))
                now.Add(("score" + i, "score " + (teams ? "Team " : "Player ") + (i + 1) + ": " + area.score, false));
        }
        // The winner line is announced, so it prints when the state first reaches Winner in a
        // scene and again only if it changes.
        if (game._gameState == GameManager.GameState.Winner)
        {
            string winner;
            switch (game._gameProfile.gameMode)
            {
                case GameProfile.GameMode.Survival:
                    // Without a wave spawner, the wave reads 0.
                    winner = "game over wave " + (SurvivalAIUnitSpawner.Instance != null ? SurvivalAIUnitSpawner.Instance.Wave : 0);
                    break;
                case GameProfile.GameMode.Teams:
                    winner = "winner Team " + (game.WinnerIndex + 1);
                    break;
                default:
                    winner = "winner Player " + (game.WinnerIndex + 1);
                    break;
            }
            now.Add(("winner", winner, true));
        }
    }

    /// <summary>
    /// The virtual camera with the highest priority is the one the player looks through.
    /// </summary>
    static void LiveCamera(List<(string, string, bool)> now)
    {
        CinemachineVirtualCamera live = null;
        foreach (CinemachineVirtualCamera vcam in Object.FindObjectsOfType<CinemachineVirtualCamera>())
            if (live == null || vcam.Priority > live.Priority)
                live = vcam;
        if (live != null)
            now.Add(("camera", "camera " + live.name, true));
    }

    /// <summary>
    /// For every unit in play: its movement forces (players), what each hand does and holds in
    /// focus, and its limbs (off once broken, on again when the unit is reset).
    /// </summary>
    static void Units(List<(string, string, bool)> now)
    {
        foreach (Unit unit in Object.FindObjectsOfType<Unit>())
        {
            // Instance IDs key each unit's lines, so two units with the same name keep separate
            // entries.
            string id = unit.GetInstanceID().ToString(Invariant);
            string name = UnitName(unit);
            // Only players with a horizontal force get a move line. The other two forces may be
            // missing and print as 0.
            if (unit is Player && unit.cgfForceHorizontal != null)
                now.Add(("move" + id, "move " + name + ": " + Force(unit.cgfForceHorizontal) + " " + Force(unit.cgfForceVertical) + " " + Force(unit.cgfTorqueHorizontal), false));
            Hand(now, id + "L", name + " left", unit.leftHand);
            Hand(now, id + "R", name + " right", unit.rightHand);
            if (unit.detachedLimbs == null)
                continue;
            for (int i = 0; i < unit.detachedLimbs.Count; i++)
            {
                Unit.DetachedLimb limb = unit.detachedLimbs[i];
                // A limb without a first collider is skipped, since its line is named after that
                // collider.
                if (limb.LimbColliders == null || limb.LimbColliders.Count == 0 || limb.LimbColliders[0] == null)
                    continue;
                // The key holds the limb's index within the unit, so each limb switches off and on
                // by itself.
                now.Add(("limb" + id + "." + i, "limb " + name + ": " + limb.LimbColliders[0].name + (limb.BrokenLimb ? " off" : " on"), false));
            }
        }
    }

    /// <summary>
    /// A lazer shows when its beam, its target's line and the target's dot are all on.
    /// </summary>
    static bool LazerShown(Lazer lazer)
    {
        Transform target = lazer.target;
        bool shown = lazer.lazer.enabled && target.gameObject.activeInHierarchy && target.GetComponent<LineRenderer>().enabled;
        // Every direct child of the target must be active itself. With no children, only the first
        // three conditions count.
        for (int i = 0; i < target.childCount; i++)
            shown &= target.GetChild(i).gameObject.activeSelf;
        return shown;
    }

    static string Force(CircularGravityForce.CGF cgf)
    {
        // Example: a ForcePower of 12.34 prints "12.3", and 5 prints "5".
        return cgf == null ? "0" : cgf.ForcePower.ToString("0.#", Invariant);
    }

    static void Hand(List<(string, string, bool)> now, string key, string name, Unit.Hand hand)
    {
        // A hand without a unit part prints nothing.
        if (hand == null || hand._unitPart == null)
            return;
        // The focused item's name follows the hand state only when there is one.
        string focus = hand.FocusedUsableItem != null ? " " + Build.CleanName(hand.FocusedUsableItem.name) : string.Empty;
        now.Add(("hand" + key, "hand " + name + ": " + hand._handState + focus, false));
    }

    /// <summary>
    /// Switches, doors, the ammunition of items and the grid map's walls.
    /// </summary>
    static void Devices(List<(string, string, bool)> now)
    {
        foreach (SwitchButton button in Object.FindObjectsOfType<SwitchButton>())
            now.Add(("switch" + button.GetInstanceID(), "switch " + button.name + ": " + button._buttonState, false));
        // A grid wall's door follows its cell, which the grid line shows.
        foreach (Door door in Object.FindObjectsOfType<Door>())
            if (door.GetComponent<DynamicWall>() == null)
                now.Add(("door" + door.GetInstanceID(), "door " + Build.CleanName(door.name) + ": " + (door.Enable ? "open" : "closed"), false));
        foreach (Usable usable in Object.FindObjectsOfType<Usable>())
            now.Add(("ammo" + usable.GetInstanceID(), "ammo " + Build.CleanName(usable.name) + ": " + usable.UsableTimes, false));
        // The grid line appears only in scenes with a GridMap, but its walls are read from
        // Assets.GridMaster.
        if (Object.FindObjectOfType<GridMap>() != null)
        {
            StringBuilder walls = new StringBuilder();
            foreach (CustomGrid.CustomRow row in Assets.GridMaster.Row)
            {
                if (walls.Length > 0)
                    walls.Append('/');
                // Example: rows of wall, open, wall and of three open cells give "grid #.#/...".
                foreach (CustomGrid.CustomColumn cell in row.Column)
                    walls.Append(cell.GridValue ? '#' : '.');
            }
            now.Add(("grid", "grid " + walls, false));
        }
    }

    static void Graphics(List<(string, string, bool)> now)
    {
        // Each toggle is keyed by its instance ID and labelled by its name.
        foreach (Toggle toggle in Object.FindObjectsOfType<Toggle>())
            now.Add(("toggle" + toggle.GetInstanceID(), "toggle " + toggle.name + ": " + (toggle.isOn ? "on" : "off"), false));
        Camera main = Camera.main;
        // Without a main camera or a PostProcessLayer on it, no antialiasing line is made.
        PostProcessLayer layer = main != null ? main.GetComponent<PostProcessLayer>() : null;
        if (layer != null)
            now.Add(("antialiasing", "antialiasing " + layer.antialiasingMode, false));
    }

    /// <summary>
    /// Texts set since the last frame, once they can be read: active, and not in a window that is
    /// shut. A countdown prints once per whole second.
    /// </summary>
    void Texts()
    {
        for (int i = 0; i < changedTexts.Count; i++)
        {
            TMP_Text text = changedTexts[i];
            if (text == null)
            {
                // A destroyed text compares equal to null and is dropped. Stepping i back keeps
                // the next entry from being skipped.
                changedTexts.RemoveAt(i--);
                continue;
            }
            // A hidden text stays queued and prints once it can be seen, with whatever it then
            // says.
            if (!Visible(text))
                continue;
            changedTexts.RemoveAt(i--);
            string plain = Plain(text.text);
            printedTexts.TryGetValue(text, out string before);
            // The text is compared with its last printed value, not its last seen one. A countdown
            // printed at "2.96" skips "2.40" and "2.01", which both round up to 3, and prints
            // "1.99". The first time, before is null, so the text always prints.
            if (plain == before || SameSecond(before, plain))
                continue;
            printedTexts[text] = plain;
            // TrimEnd drops the trailing space that an empty text would leave.
            Print(("text " + text.name + ": " + plain).TrimEnd());
        }
    }

    static bool Visible(TMP_Text text)
    {
        if (!text.gameObject.activeInHierarchy)
            return false;
        // The walk starts at the text itself, so a UIWindow on the text's own object counts too.
        for (Transform t = text.transform; t != null; t = t.parent)
        {
            UIWindow window = t.GetComponent<UIWindow>();
            if (window != null && window._state != UIWindow.State.Active)
                return false;
        }
        return true;
    }

    static string Plain(string text)
    {
        // Rich-text tags are removed, then each line break and the whitespace around it becomes "
        // | ". For example, "<b>Ready</b>\n  Go" gives "Ready | Go".
        string plain = Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty);
        return Regex.Replace(plain, @"\s*\n\s*", " | ").Trim();
    }

    static bool SameSecond(string before, string now)
    {
        // Only two numeric texts can match, so a text such as "GO" never counts as the same
        // second.
        return before != null
            && float.TryParse(before, NumberStyles.Float, Invariant, out float a)
            && float.TryParse(now, NumberStyles.Float, Invariant, out float b)
            && System.Math.Ceiling(a) == System.Math.Ceiling(b);
    }

    #endregion
}
