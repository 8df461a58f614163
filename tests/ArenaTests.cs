/*
 * Plays whole matches through the example host and checks what it prints. Each test feeds Play.Run
 * or Play.RunWith a script of input lines, then reads the printed log and the objects left in the
 * scene. Join builds the menu path into a level, and At and Count find or count exact log lines so
 * tests can compare their positions. Area and Stale inspect score areas and static event handlers
 * after the run. Checks made right after a run rely on that run's scene still being loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using RalnoVex;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class ArenaTests
{
    /// <summary>
    /// Builds the menu path into the mode and level, then two rounds in which each listed player
    /// presses and releases Select, with 0.5 seconds after the first round and 4 after the second.
    /// For players 1 and 2 that gives 6 + 5 + 5 = 16 lines.
    /// </summary>
    static string[] Join(string mode, string level, params int[] players)
    {
        List<string> lines = new List<string> { "wait 0.6", "click ContinueButton", "click PlayButton", "click " + mode, "click " + level, "wait 0.6" };
        for (int round = 0; round < 2; round++)
        {
            foreach (int p in players)
                lines.AddRange(new[] { "press " + p + " Select", "release " + p + " Select" });
            lines.Add(round == 0 ? "wait 0.5" : "wait 4");
        }
        return lines.ToArray();
    }

    static string[] Lines(string[] start, params string[] more) => start.Concat(more).ToArray();

    /// <summary>
    /// Counts whole log lines equal to line. Multiline anchors each match to one line, Regex.Escape
    /// keeps characters such as the dot in "3.00" literal, and \r? also accepts Windows line ends.
    /// </summary>
    static int Count(string output, string line) => Regex.Matches(output, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    /// <summary>
    /// Returns where line first appears followed by a newline, so tests can compare the order of
    /// two log lines. A missing line fails the test and prints the whole log.
    /// </summary>
    static int At(string output, string line)
    {
        int at = output.IndexOf(line + "\n", System.StringComparison.Ordinal);
        Assert.True(at >= 0, "missing: " + line + "\n" + output);
        return at;
    }

    /// <summary>
    /// Single fails when no score area, or more than one, has that name.
    /// </summary>
    static ScoreArea Area(string name) => Object.FindObjectsOfType<ScoreArea>().Single(a => a.name == name);

    /// <summary>
    /// Handlers that destroyed components of kind T left on a static event.
    /// </summary>
    static int Stale<T>(Type type, string eventName) where T : Object =>
        ((Delegate)type.GetField(eventName, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))?.GetInvocationList().Count(d => d.Target is T o && o == null) ?? 0;

    [Fact]
    public void PlayersJoinWarmUpPlayAndRespawnAfterTheDelay()
    {
        // Player 1 dies at the head hit. Its press 1 second later falls inside the three-second
        // countdown. The press 2.5 seconds after that, 3.5 seconds after the death, comes after
        // the countdown ends.
        string output = Play.Run(Scenes.Menu, Lines(Join("FreeForAllButton", "LevelFreeForAll", 1, 2),
            "press 1 Select", "release 1 Select", "wait 1",
            "press 2 Select", "release 2 Select", "wait 5.5",
            "touch Player1/Head Floor 20", "wait 1",
            "press 1 Select", "release 1 Select", "wait 2.5",
            "press 1 Select", "release 1 Select"));
        // Cut at the level's scene line so that lines printed in the menu cannot satisfy or break
        // the order checks below.
        string arena = output.Substring(At(output, "scene FreeForAll"));

        Assert.True(At(arena, "text P1Text: Press") < At(arena, "spawn Player 1"));
        Assert.DoesNotContain("P3Text", arena);
        // One player is not enough for free for all; the second starts the warmup, its end play.
        Assert.True(At(arena, "spawn Player 1") < At(arena, "spawn Player 2"));
        Assert.True(At(arena, "spawn Player 2") < At(arena, "state Warmup"));
        Assert.True(At(arena, "state Warmup") < At(arena, "spawn GoalResource"));
        Assert.True(At(arena, "spawn GoalResource") < At(arena, "state Playing"));
        // The death shows the three-second countdown; a press during it spawns nothing.
        int death = At(arena, "death Player 1");
        string after = arena.Substring(death);
        Assert.True(At(after, "text P1Text: 3.00") < At(after, "text P1Text: 1.00"));
        Assert.True(At(after, "text P1Text: Press") < At(after, "spawn Player 1"));
        Assert.Equal(2, Count(arena, "spawn Player 1"));

        GameManager game = GameManager.Instance;
        Assert.Equal(new[] { true, true, false, false }, game.playerProfiles.Select(p => p.IsActive).ToArray());
        Player player = (Player)game.playerProfiles[0].LastSpawnedUnit;
        // Slot indices start at zero, so player 1 has PlayerId 0.
        Assert.Equal(0, player.PlayerId);
        Assert.False(player.Dead);
    }

    [Fact]
    public void AxesDriveTheForcesAndButtonsTheHandsUnlessDeadPausedOrCapturing()
    {
        // The move lines show each axis value times ten: 1, -0.5 and 0.25 become 10, -5 and 2.5.
        // Input then comes while paused, while capturing and while dead. Escape and F9 are each
        // pressed twice so that one state ends before the next begins.
        string output = Play.Run(Scenes.FreeForAll,
            "press 1 Select", "release 1 Select", "wait 0.5",
            "axis 1 \"Move Horizontal\" 1", "axis 1 \"Move Vertical\" -0.5", "axis 1 \"Rotate Horizontal\" 0.25",
            "press 1 \"Hand 1\"", "press 1 \"Hand 1 Use\"", "press 1 \"Hand 2\"", "frame",
            "release 1 \"Hand 1 Use\"", "release 1 \"Hand 1\"", "release 1 \"Hand 2\"", "axis 1 \"Move Horizontal\" 0", "frame",
            "key Escape", "axis 1 \"Move Horizontal\" 1", "press 1 \"Hand 1\"", "frame", "release 1 \"Hand 1\"", "axis 1 \"Move Horizontal\" 0", "key Escape",
            "key F9", "axis 1 \"Move Horizontal\" -1", "press 1 \"Hand 2\"", "frame", "release 1 \"Hand 2\"", "axis 1 \"Move Horizontal\" 0", "key F9",
            "touch Player1/Head Floor 20", "axis 1 \"Move Horizontal\" 1", "press 1 \"Hand 1\"", "wait 0.2");

        string play = output.Substring(At(output, "spawn Player 1"));
        Assert.True(At(play, "move Player 1: 10 0 0") < At(play, "move Player 1: 10 -5 2.5"));
        Assert.True(At(play, "hand Player 1 right: Grabbing") < At(play, "hand Player 1 right: Using"));
        Assert.Contains("hand Player 1 left: Grabbing", play);
        Assert.Contains("hand Player 1 left: None", play);
        // Paused, capturing or dead: the forces and hands stay as they were.
        string ignored = play.Substring(At(play, "hand Player 1 left: None") + 25);
        Assert.DoesNotContain("move ", ignored);
        Assert.DoesNotContain("hand ", ignored);
        Assert.Contains("capture on", ignored);
        Assert.Contains("death Player 1", ignored);
    }

    [Fact]
    public void TeamGoalsScoreTheirRecordsLightUpLengthenTheDelayAndWin()
    {
        string output = Play.Run(Scenes.Menu, Lines(Join("TeamsButton", "LevelTeams", 1, 2, 3),
            "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select", "press 3 Select", "release 3 Select", "wait 6",
            "enter GoalResource ScoreArea1", "touch Player3/Head Floor 20", "wait 3",
            "enter GoalResource ScoreArea2", "wait 3",
            "enter GoalResource ScoreArea1", "wait 3",
            "enter GoalResource ScoreArea1", "wait 5"));

        // One sound per delivery: the related records score silently.
        Assert.Equal(4, Count(output, "sound Score"));
        Assert.Equal(1, Count(output, "sound Winner"));
        // Player 3's team had one goal when player 3 died: 3 + 2 seconds.
        Assert.Contains("text P3Text: 5.00", output);
        int winner = At(output, "state Winner");
        Assert.True(At(output, "score Team 2: 1") < winner);
        Assert.True(winner < At(output, "winner Team 1"));
        string end = output.Substring(winner);
        Assert.Contains("timescale 0.25", end);
        Assert.Contains("camera CM Default", end);
        Assert.Contains("text MenuHelpText: Team 1 Wins!", end);

        Assert.Equal(new[] { 3, 1, 3, 1 }, new[] { "ScoreArea1", "ScoreArea2", "ScoreArea3", "ScoreArea4" }.Select(n => Area(n).score).ToArray());
        GameManager game = GameManager.Instance;
        // The respawn delay is 3 seconds plus 2 per team goal: 3 + 2×3 = 9 for profiles 0 and 2,
        // and 3 + 2×1 = 5 for profiles 1 and 3, the unjoined slot included.
        Assert.Equal(new[] { 9f, 5f, 9f, 5f }, game.playerProfiles.Select(p => p.PlayerSpawn.DelayTimer.Time).ToArray());
        Color team2 = game.playerProfiles[1]._unitProfile.primaryColor;
        // After one goal, only the first of area 2's three lights takes team 2's colour.
        Assert.Equal(new[] { team2, Color.black, Color.black }, Area("ScoreArea2").lights.Select(l => l.material.GetColor("_EmissionColor")).ToArray());
        Assert.Equal(team2, Area("ScoreArea2").lightScoreArea.color);
    }

    [Fact]
    public void TheGoalResourceGlowsWithItsHealthHealsAndBreaksWithoutEndingThePause()
    {
        // Two hits at speed 20 leave about 0.6 health. The glow's red stays at 1 while its green
        // lands near the health.
        Play.Run(Scenes.FreeForAll, "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select", "wait 5.5",
            "touch GoalResource Floor 20", "touch GoalResource Floor 20", "wait 2");
        ResourceItem item = Object.FindObjectOfType<ResourceItem>();
        float health = item._despawnSettings._breakableSettings.Health;
        Assert.InRange(health, 0.58f, 0.62f);
        Color glow = item.resourceItemLight.color;
        Assert.Equal(1f, glow.r, 3);
        Assert.InRange(glow.g, 0.57f, 0.62f);

        // A break during the pause menu (time scale 0.05) does not slow time to 0.25 under it.
        string output = Play.Run(Scenes.FreeForAll, "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select", "wait 5.5", "key Escape",
            "touch GoalResource Floor 20", "touch GoalResource Floor 20", "touch GoalResource Floor 20",
            "touch GoalResource Floor 20", "touch GoalResource Floor 20", "wait 1");
        Assert.Null(Object.FindObjectOfType<ResourceItem>());
        Assert.DoesNotContain("timescale 0.25", output);
        Assert.Equal(0.05f, Time.timeScale, 3);

        // Set to go at a hard hit and to break at its first drain, a hard hit despawns it once: it
        // does not break after going, and comes back two seconds later.
        output = Play.RunWith(() =>
        {
            // The setup changes the prefab, so the resource spawned in this run carries these
            // values.
            Play.Prefab("GoalResource").GetComponent<ResourceItem>()._despawnSettings.DespawnImpactVelocity = 10f;
            Play.Prefab("GoalResource").GetComponent<ResourceItem>()._despawnSettings._breakableSettings.DrainValue = 2f;
        }, Scenes.FreeForAll, "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select", "wait 5.5", "touch GoalResource Floor 20", "wait 2.5");
        Assert.DoesNotContain("timescale 0.25", output);
        // The two spawn lines are the first spawn and the return, two seconds after the single
        // despawn and within the 2.5 seconds waited.
        Assert.Equal(2, Count(output, "spawn GoalResource"));

        // Grown in when it spawns, it ends at its own size.
        Play.RunWith(() =>
        {
            Play.Prefab("GoalResource").transform.localScale = Vector3.one * 0.5f;
            Play.Prefab("GoalResource").GetComponent<ResourceItem>()._spawnSettings.Hydrate = true;
        }, Scenes.FreeForAll, "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select", "wait 7");
        // With the prefab at scale 0.5, growing in on spawn must end at 0.5, not at 1.
        Assert.Equal(0.5f, Object.FindObjectOfType<ResourceItem>().transform.localScale.x, 3);
    }

    /// <summary>
    /// The resource carries a looping effect and a looping sound, each spawned with it: after it
    /// scores and comes back, both loop again. Leaving the level leaves no handler behind.
    /// </summary>
    [Fact]
    public void ConfigsOnAPooledObjectLoopInEachLifeAndLeaveWithTheirLevel()
    {
        string output = Play.RunWith(() =>
        {
            SpawnablePrefabConfig glint = Assets.Config(Build.Child(Play.Prefab("GoalResource"), "Glint"), Assets.LibEffects, "Impact");
            glint.SpawnOnSpawned = glint.Loop = true;
            SpawnableSoundConfig hum = Assets.SoundConfig(Play.Prefab("GoalResource"), "Hum", "Switch");
            hum.SpawnOnSpawned = hum.Loop = true;
        }, Scenes.FreeForAll, "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select", "wait 5.5",
            "enter GoalResource ScoreArea1", "wait 4.5", "load 0");
        // Counted only after the first score, so three or more lines show that the effect and
        // sound loop again in the next life.
        string second = output.Substring(At(output, "score Player 1: 1"));
        Assert.True(Count(second, "effect Impact") >= 3, second);
        Assert.True(Count(second, "sound Switch") >= 3, second);

        // After "load 0" leaves the level, Stale must find no handler on either OnDespawn event
        // whose target is a destroyed config.
        Assert.Equal((0, 0), (Stale<SpawnablePrefabConfig>(typeof(SpawnablePrefab), "OnDespawn"), Stale<SpawnableSoundConfig>(typeof(SpawnableSound), "OnDespawn")));
    }

    [Fact]
    public void PauseMenuResumesRematchesAndLeavesAndOnAWinnerOffersOnlyRematch()
    {
        string output = Play.Run(Scenes.FreeForAll, "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select", "wait 1",
            "press 2 Start", "release 2 Start", "click ResumeButton", "frame",
            "press 1 Start", "release 1 Start", "click RematchButton", "wait 0.5",
            "key Escape", "click MainMenuButton");
        // Only timescale, pause and scene lines are kept. Each Start or Escape slows time to 0.05
        // and shows the pause menu, and Resume restores 1 and hides it. Rematch reloads the level
        // before time returns to 1, and no hidden line is printed for it.
        string[] seen = output.Substring(At(output, "spawn Player 1")).Split('\n').Where(l => l.StartsWith("timescale") || l.StartsWith("pause") || l.StartsWith("scene")).ToArray();
        Assert.Equal(new[] { "timescale 0.05", "pause shown", "timescale 1", "pause hidden", "timescale 0.05", "pause shown", "scene FreeForAll", "timescale 1", "timescale 0.05", "pause shown", "scene Menu" }, seen);

        // Three deliveries to area 1, 2.1 seconds apart, bring the winner state.
        output = Play.Run(Scenes.FreeForAll, "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select", "wait 5.5",
            "enter GoalResource ScoreArea1", "wait 2.1", "enter GoalResource ScoreArea1", "wait 2.1", "enter GoalResource ScoreArea1", "wait 4.5");
        Assert.True(At(output, "state Winner") < At(output, "pause shown"));
        GameCanvasManager canvas = GameCanvasManager.Instance;
        // On a winner the pause menu hides Resume and selects Rematch.
        Assert.False(canvas.resumeButton.gameObject.activeSelf);
        Assert.Same(canvas.rematchButton.gameObject, EventSystem.current.currentSelectedGameObject);
    }
}
