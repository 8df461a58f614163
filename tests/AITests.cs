using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Survival waves and the AI opponent of the versus levels, played through the example host.
/// </summary>
public class AITests
{
    /// <summary>
    /// From the main menu into the chosen level with the given players joined, ready and spawned;
    /// warmup then runs.
    /// </summary>
    static string[] Join(string modeButton, string levelButton, params int[] players)
    {
        string[] select = players.SelectMany(p => new[] { "press " + p + " Select", "release " + p + " Select" }).ToArray();
        return new[] { "wait 0.6", "click ContinueButton", "click PlayButton", "click " + modeButton, "click " + levelButton, "wait 0.6" }
            .Concat(select).Concat(new[] { "wait 0.5" }).Concat(select).Concat(new[] { "wait 4" }).Concat(select).ToArray();
    }

    static string[] Survival(params string[] lines)
    {
        return Join("SurvivalButton", "LevelSurvival", 1).Concat(lines).ToArray();
    }

    static void InOrder(string output, params string[] lines)
    {
        Assert.Matches("(?s)" + string.Join(".*", lines.Select(Regex.Escape)), output);
    }

    [Fact]
    public void SurvivalWavesRunUntilEveryPlayerIsDown()
    {
        string output = Play.Run(Scenes.Menu, Survival(
            "wait 14",
            "touch Player1/RightHand Zombie/Head 20",
            "wait 10",
            "move Player1 6 0 0",
            "wait 3",
            "touch Zombie/RightHand Player1/Head 20",
            "wait 6"));

        // The wave's zombie hunts the player and swings; its death ends the wave in slow motion,
        // and wave 2 brings two more, which wander to interest points: one still turns on the
        // player who comes near (Brain kept on scanning while it holds an interest point).
        InOrder(output, "state Playing", "spawn Zombie", "hand Zombie left: Using", "death Zombie", "timescale 0.25", "wave 2",
            "timescale 1", "spawn Zombie", "spawn Zombie", "hand Zombie right: Using", "death Player 1");
        InOrder(output, "death Player 1", "state Winner", "pause shown", "text MenuHelpText: You survived to Wave 2!");
    }

    [Fact]
    public void LastKillUnderThePauseMenuKeepsThePauseAndStillStartsTheNextWave()
    {
        string output = Play.Run(Scenes.Menu, Survival(
            "wait 10",
            "key Escape",
            "touch Player1/RightHand Zombie/Head 20",
            "wait 2",
            "key Escape",
            "wait 8"));

        InOrder(output, "pause shown", "death Zombie", "wave 2", "timescale 1", "pause hidden", "spawn Zombie", "spawn Zombie");
        Assert.DoesNotContain("timescale 0.25", output);

        // A last kill once every player is down, before the menu shows, counts no wave the players
        // did not reach.
        output = Play.Run(Scenes.Menu, Survival("wait 14", "touch Player1/Head Level/Floor 20", "frame", "touch Zombie/Head Level/Floor 20", "wait 6"));
        InOrder(output, "death Player 1", "state Winner", "death Zombie", "pause shown", "text MenuHelpText: You survived to Wave 1!");
    }

    [Fact]
    public void VersusAIJoinsAfterTheSafetyTimeAndAgainAfterItDies()
    {
        string output = Play.Run(Scenes.Menu, Join("FreeForAllButton", "LevelFreeForAll", 1, 2).Concat(new[]
        {
            "wait 40",
            "touch Player1/RightHand Ranged/Head 20",
            "move Player1 0 -30 0",
            "move Player2 0 -30 0",
            "wait 16",
        }).ToArray());

        // A ranged robot hunts player 1: it swings the nearer hand and fires while its eye sees
        // the target; once it dies the spawner sends another.
        InOrder(output, "state Playing", "spawn Ranged", "sound Shot", "death Ranged", "spawn Ranged");
        Assert.Matches("hand Ranged \\w+: Using", output);

        // With the players out of reach the new robot's brain explores the waypoint graph.
        AI ai = Object.FindObjectsOfType<AI>().Single(unit => !unit.Dead);
        Assert.Null(ai.brain.target);
        Vector3 destination = ai.brain.NavMeshAgent.destination;
        Assert.Contains(WaypointGraph.Instance.transform.Cast<Transform>(), waypoint => waypoint.position == destination);
    }
}
