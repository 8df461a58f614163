/*
 * These tests drive the example host through Play.Run with scripted input lines, then check both
 * the printed event log and the scene objects left after the run. JoinTwo puts two players joining
 * in front of each script. InOrder checks that expected log lines come in sequence. Of fetches a
 * component from a named object. Most Facts build their scene in a freshly reset engine; the last
 * one starts the host as a separate process to check a command-line option.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CircularGravityForce;
using LlockhamIndustries.Decals;
using RalnoVex;
using UnityEngine;
using Xunit;

/// <summary>
/// Level pieces played through the example host: switches and doors, the item button, the grid map and the
/// scripted playground.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// Players 1 and 2 each press and release Select, then the given lines follow in their order.
    /// </summary>
    static string[] JoinTwo(params string[] more)
    {
        return new[] { "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select" }.Concat(more).ToArray();
    }

    /// <summary>
    /// Each line shows up after the one before it.
    /// </summary>
    static void InOrder(string output, params string[] lines)
    {
        // Each search starts just past the end of the previous match, so an expected line listed
        // twice must appear twice in the output.
        int at = 0;
        foreach (string line in lines)
        {
            // With ordinal comparison, expecting "a", "a" in the output "a b a" finds index 0,
            // moves at to 1, then finds index 4.
            int found = output.IndexOf(line, at, StringComparison.Ordinal);
            // The failure message carries the whole output, so a missing or out-of-order line can
            // be found in it.
            Assert.True(found >= 0, "missing in order: " + line + "\n" + output);
            at = found + line.Length;
        }
    }

    /// <summary>
    /// Looks the object up by name through Build.Find, then takes its component of type T.
    /// </summary>
    static T Of<T>(string name) where T : Component => Build.Find(name).GetComponent<T>();

    [Fact]
    public void SwitchesOpenTheBlastDoorsAndDoorsLiftsFollowTheirTriggers()
    {
        // The waits let the switch and door timers run between the trigger enters and exits.
        string output = Play.Run(Scenes.FreeForAll, JoinTwo(
            "enter Player1 BlastSwitch1", "exit Player1 BlastSwitch1", "wait 6",
            "enter Player1 BlastSwitch1", "exit Player1 BlastSwitch1", "wait 10",
            "enter Player2 LiftSwitch", "exit Player2 LiftSwitch",
            "enter Player1 SideDoorTrigger", "wait 0.5", "exit Player1 SideDoorTrigger", "wait 0.5",
            "enter Player1 BlastSwitch1", "exit Player1 BlastSwitch1", "enter Player2 BlastSwitch2", "exit Player2 BlastSwitch2", "wait 8.1",
            "enter Player1 BlastSwitch1", "enter Player2 BlastSwitch2", "enter Player2 LiftSwitch", "wait 1"));

        // Idle before play ignores the press; a lone toggle resets on its timer.
        InOrder(output, "state Playing", "switch BlastSwitch1: Off", "switch BlastSwitch1: On", "switch BlastSwitch1: Off",
            "switch LiftSwitch: On", "switch LiftSwitch: Off", "door SideDoor: open", "door SideDoor: closed",
            "listener OuterSpace", "switch BlastSwitch1: Idle", "door BlastDoor: open",
            "listener Default", "switch BlastSwitch1: Off", "door BlastDoor: closed", "door BlastDoor: open");
        // InOrder above has already found "state Playing", so IndexOf here cannot be -1 and
        // Substring gets a real length.
        Assert.DoesNotContain("switch BlastSwitch1: On", output.Substring(0, output.IndexOf("state Playing")));

        // Open again: panels out, lights spinning and pulsing, the space forces on, gravity off.
        Assert.Equal(-3f, Build.Find("DoorLeft").transform.localPosition.x, 1);
        // Expects the side door panel back at its home position.
        Assert.Equal(0f, Build.Find("SideDoorPanel").transform.localPosition.x, 1);
        Assert.Equal(4f, Build.Find("LiftPlatform").transform.localPosition.y, 1);
        Assert.True(Build.Find("SpaceForces").activeSelf);
        // Every gravity component the manager lists must be disabled.
        Assert.All(Of<LevelGravityManager>("LevelGravity").Cgfs, cgf => Assert.False(cgf.Enable));
        GameObject pivot = Build.Find("EmergencyLight1/Pivot");
        Assert.True(pivot.activeSelf && pivot.GetComponent<RotateAround>().enabled);
        // A rotation away from identity shows that RotateAround has turned the pivot.
        Assert.NotEqual(Quaternion.identity, pivot.transform.localRotation);
        Light beam = pivot.GetComponentInChildren<Light>();
        // The pulsing beam must be lit with an intensity from 1 to 6.
        Assert.True(beam.enabled && beam.intensity >= 1f && beam.intensity <= 6f);
    }

    [Fact]
    public void TheItemButtonSpawnsWithoutRepeatsAndResetsWhenTheItemGoes()
    {
        // The paint gun entering ScoreArea1 removes the held item, so the second press of the
        // switch can spawn again.
        string output = Play.Run(Scenes.FreeForAll, JoinTwo("wait 6",
            "enter Player1 ItemSwitch", "exit Player1 ItemSwitch", "enter PaintGun ScoreArea1",
            "enter Player1 ItemSwitch", "press 1 \"Hand 1\"", "frame", "touch Player1/RightHand Gun 1", "wait 1"));

        // The two spawns must be different items, with the switch going On and Off in between.
        InOrder(output, "spawn PaintGun", "switch ItemSwitch: On", "switch ItemSwitch: Off", "spawn Gun", "switch ItemSwitch: On", "grab Player 1: Gun");
        SpawnableItems items = Of<SpawnableItems>("ItemSpawner");
        // Neither spawned item may remain in the asset list.
        Assert.DoesNotContain(items.assetList, a => a.Name == "PaintGun" || a.Name == "Gun");
        // Held: the inactivity timer stands still; the light shows the On colour.
        Assert.Equal(Timer.State.Off, items.timer._state);
        // A countdown of zero shows the timer was stopped, not just paused partway.
        Assert.Equal(0f, items.timer.countdown);
        GameObject lite = Build.Find("ItemSpawner/Lite");
        Assert.True(lite.activeSelf);
        Assert.Equal(Color.green, lite.GetComponent<Renderer>().material.GetColor("_Color"));
    }

    [Fact]
    public void TheGridMapRaisesAWallForEachCellOfTheLayout()
    {
        // A third player joins, and the waits run well past the start of play.
        string output = Play.Run(Scenes.Teams, JoinTwo("press 3 Select", "release 3 Select", "wait 6", "wait 10.5"));

        // The trailing space matches any grid line that has content after the word.
        InOrder(output, "state Playing", "grid ");
        CustomGrid master = Assets.GridMaster;
        DynamicWall[] walls = UnityEngine.Object.FindObjectsOfType<DynamicWall>();
        // A 3 by 3 layout gives nine walls.
        Assert.Equal(9, walls.Length);
        // Cell i maps to row i / 3 and column i % 3; for example, i = 5 checks row 1, column 2.
        Assert.Contains(Assets.GridLayouts, layout => Enumerable.Range(0, 9).All(i => layout.Row[i / 3].Column[i % 3].GridValue == master.Row[i / 3].Column[i % 3].GridValue));
        foreach (DynamicWall wall in walls)
        {
            // Halving the local position turns it into cell steps; a wall at (4, -2) gives the
            // cell (2, -1).
            Vector3 cell = wall.transform.localPosition / 2f;
            // x picks the column and negated y picks the row, so the cell (2, -1) reads row 1,
            // column 2.
            bool on = master.Row[Mathf.RoundToInt(-cell.y)].Column[Mathf.RoundToInt(cell.x)].GridValue;
            // The wall stands (its door shut, panel home) on a cell that is on, slides away otherwise.
            Assert.Equal(on ? 0f : 2f, wall.transform.GetChild(0).localPosition.z, 1);
        }
    }

    [Fact]
    public void ThePadRaisesThePlatformThroughItsEventTriggers()
    {
        // One player joins and stands on the pad long enough for its event triggers to run.
        string output = Play.Run(Scenes.Teams, "press 1 Select", "release 1 Select", "enter Player1 PlatformPad", "wait 2.5");
        InOrder(output, "spawn Player 1", "sound Switch");
        // The platform top has risen 2 units.
        Assert.Equal(2f, Build.Find("PlatformTop").transform.localPosition.y, 1);
        Assert.True(Build.Find("Beacon").activeSelf);
        // The scorch projection's first property has dropped below 1.
        Assert.True(Of<ProjectionRenderer>("Scorch").Properties[0].value < 1f);
        Assert.True(Build.Find("Glow").GetComponent<Renderer>().material.GetColor("_EmissionColor").r < 0.05f);

        // A new run in which the player steps off the pad again.
        Play.Run(Scenes.Teams, "press 1 Select", "release 1 Select", "enter Player1 PlatformPad", "exit Player1 PlatformPad", "wait 1");
        Assert.Equal(0f, Build.Find("PlatformTop").transform.localPosition.y, 1);
        Transform platform = Build.Find("Platform").transform;
        // Beacon is found among Platform's direct children; Single requires exactly one child with
        // that name.
        Assert.False(Enumerable.Range(0, platform.childCount).Select(platform.GetChild).Single(t => t.name == "Beacon").gameObject.activeSelf);
        // Scorch is gone entirely, not just inactive.
        Assert.Null(Build.Find("Scorch"));
    }

    [Fact]
    public void TheBallSoundsOnSpeedHardHitsAndMetalAndKeepsItsRotation()
    {
        string output = Play.Run(Scenes.Teams, "push Ball 6 0 0 0 5 0", "touch Ball WallLeft 3", "touch Ball Spikes 12", "wait 0.5");
        // Exactly three lines must read "sound Impact", one for each trigger named in the test.
        Assert.Equal(3, output.Split('\n').Count(line => line == "sound Impact"));
        // The push, which included an angular part, must not have turned the ball.
        Assert.Equal(Quaternion.identity, Build.Find("Ball").transform.rotation);
    }

    [Fact]
    public void ZonesFollowersAndSpawnersInThePlayground()
    {
        string output = Play.Run(Scenes.Teams, JoinTwo("press 3 Select", "release 3 Select", "wait 6",
            "enter Player1 ItemSwitch", "press 1 \"Hand 1\"", "frame", "touch Player1/RightHand LazerGun 1", "press 1 \"Hand 1 Use\"", "wait 0.1",
            "enter LazerBullet LayerZone", "enter GoalResource LayerZone", "exit GoalResource LayerZone", "move GoalResource -8 -4 5",
            "enter Grenade Tractor", "move Sign 0 2 -11", "wait 1"));

        // Exactly two lines must read "spawn Grenade".
        Assert.Equal(2, output.Split('\n').Count(line => line == "spawn Grenade"));
        // Without the command-line option, no line mentions lazers.
        Assert.DoesNotContain("lazers", output);
        Assert.Equal(0, Build.Find("LazerBullet").layer);
        Assert.Equal(10, Build.Find("GoalResource").layer);
        Transform point = Build.Find("TractorPoint").transform;
        // Of the grenade's Follow components, exactly one must target the tractor point.
        Follow tractor = Build.Find("Grenade").GetComponents<Follow>().Single(f => f.TargetTransform == point);
        Assert.True(Vector3.Distance(tractor.transform.position, point.position) < 2.5f);
        Assert.True(Build.Find("ScanDot").transform.position.z < 5f);
        // The sign's x scale is checked to two decimal places.
        Assert.Equal(0.8f, Build.Find("Sign").transform.localScale.x, 2);
        Assert.Equal(MotionVectorGenerationMode.Camera, Of<ParticleSystemRenderer>("Smoke").motionVectorGenerationMode);
    }

    [Fact]
    public void TheCreditsLinkOpensItsPage()
    {
        string output = Play.Run(Scenes.Menu, "wait 0.6", "click ContinueButton", "wait 0.6", "mouse 9 0", "click Info2", "mouse 0.5 0", "click Info2");
        // Info2 is clicked twice, yet exactly one line may carry the credits URL.
        Assert.Single(output.Split('\n'), line => line == "url " + MenuScene.CreditsUrl);
    }

    [Fact]
    public void ACommandLineOptionHidesTheLazers()
    {
        // Uses the host path the test runner provides, or falls back to "dotnet" on the PATH.
        string dotnet = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet";
        // Redirecting the standard streams requires UseShellExecute to be false.
        ProcessStartInfo start = new ProcessStartInfo(dotnet) { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        // Runs Example.dll on scene 2 with a fresh prefs folder and the --no-lazers option;
        // ArgumentList quotes each argument on its own.
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Example.dll"), "--scene", "2", "--prefs", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")), "--no-lazers" })
            start.ArgumentList.Add(arg);
        using (Process process = Process.Start(start))
        {
            process.StandardInput.WriteLine("frame");
            // Closing standard input ends the script, so the host can finish and exit.
            process.StandardInput.Close();
            // The output is read to the end before WaitForExit, so a full output pipe cannot block
            // the child.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // Carriage returns are removed so the check passes with either line ending.
            Assert.Contains("lazers hidden\n", output.Replace("\r", ""));
        }
    }
}
