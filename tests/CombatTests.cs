using System.Linq;
using CircularGravityForce;
using StickyStickStuck;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Grabbing and using items, projectiles and their impacts, death and respawn.
/// </summary>
public class CombatTests
{
    static readonly string[] JoinTwo = { "press 1 Select", "release 1 Select", "press 2 Select", "release 2 Select" };

    /// <summary>
    /// Player 1 holds the right hand out to an item beside it, the hand's stick takes it, then the
    /// use button works it.
    /// </summary>
    static string[] GrabAndUse(string item, params string[] after)
    {
        return new[] { "move " + item + " -5 0 0", "press 1 \"Hand 1\"", "frame", "touch Player1/RightHand " + item + " 1", "frame 2", "press 1 \"Hand 1 Use\"" }.Concat(after).ToArray();
    }

    /// <summary>
    /// The lines are printed in this order (others may come between).
    /// </summary>
    static void InOrder(string output, params string[] lines)
    {
        int at = 0;
        foreach (string line in lines)
        {
            at = output.IndexOf(line + "\n", at);
            Assert.True(at >= 0, line + " missing or out of order in\n" + output);
        }
    }

    static int Count(string output, string line)
    {
        return output.Split('\n').Count(l => l == line);
    }

    [Fact]
    public void HeldItemsAreFocusedGrabbedAndUsed()
    {
        string[] spawn = { "press 1 Select", "release 1 Select" };

        // Focus: the gun is pulled toward the body with high drag, on the right hand's layer.
        Play.Run(Scenes.Survival, spawn.Concat(new[] { "move Gun -5 0 0", "press 1 \"Hand 1\"", "frame 2" }).ToArray());
        Gun gun = Object.FindObjectOfType<Gun>();
        Assert.Equal(UsableItem.FocusDrag, gun.Rigid.drag);
        Assert.Equal(LayerMask.NameToLayer("NorGravityBackward"), gun.gameObject.layer);
        Assert.Equal("Body", gun._handling.Follow.TargetTransform.name);

        // Grabbed: attachments on, the shield gone; one use fires a bullet and costs a round.
        string output = Play.Run(Scenes.Survival, spawn.Concat(GrabAndUse("Gun", "frame 2")).ToArray());
        gun = Object.FindObjectOfType<Gun>();
        InOrder(output, "hand Player 1 right: Grabbing Gun", "grab Player 1: Gun");
        Assert.True(gun.ActiveAttachments[0].activeSelf);
        Assert.Equal(UsableItem.GrabDrag, gun.Rigid.drag);
        Assert.Null(Object.FindObjectOfType<PlayerShield>());
        Assert.True(gun.GetComponent<Animator>().GetBool("Enable"));
        Assert.Contains("sound Shot\nsound Reload\nammo Gun: 5", output);
        Assert.NotNull(Object.FindObjectOfType<Bullet>());

        // Shot empty it clicks; let go, it despawns five seconds later.
        string[] empty = spawn.Concat(GrabAndUse("Gun", "wait 2", "release 1 \"Hand 1 Use\"", "release 1 \"Hand 1\"")).ToArray();
        output = Play.Run(Scenes.Survival, empty.Concat(new[] { "wait 4.8" }).ToArray());
        Assert.Equal(6, Count(output, "sound Shot"));
        InOrder(output, "ammo Gun: 0", "sound Empty", "release Player 1: Gun");
        Assert.NotNull(Object.FindObjectOfType<Gun>());
        Play.Run(Scenes.Survival, empty.Concat(new[] { "wait 5.2" }).ToArray());
        Assert.Null(Object.FindObjectOfType<Gun>());

        // Without handling it is focused, grabbed, let go and despawned all the same, with nothing
        // pulling it.
        output = Play.RunWith(() => Play.Prefab("Gun").GetComponent<Gun>()._handling.UseHandling = false,
            Scenes.Survival, empty.Concat(new[] { "wait 5.2" }).ToArray());
        InOrder(output, "grab Player 1: Gun", "release Player 1: Gun");
        Assert.Null(Object.FindObjectOfType<Gun>());

        // A grenade goes off once however often it is used, and does not stick to its user.
        output = Play.Run(Scenes.Teams, spawn.Concat(GrabAndUse("Grenade", "frame 2", "release 1 \"Hand 1 Use\"", "press 1 \"Hand 1 Use\"", "frame 2", "touch Grenade Player1/Body 1")).ToArray());
        Assert.Equal((1, 1), (Count(output, "effect Explosion"), Count(output, "effect Flash")));
        Light flash = Object.FindObjectOfType<LightFlash>().lightFlash;
        Assert.Equal((8f, new Color(1f, 0.6f, 0.2f, 1f)), (flash.range, flash.color));
        Player player = Object.FindObjectOfType<Player>();
        SSS stick = player.rightHand.HandStick.ConnectedObjectDataLists[0]._gameObject.GetComponent<SSS>();
        Assert.Equal(player.unitRigidbodys.Select(r => r.gameObject), stick._filterProperties._gameObjectFilter.Select(f => f._gameObject));
        Assert.DoesNotContain(stick.ConnectedObjectDataLists, d => d._gameObject.name == "Body");

        // Held and then stuck to a wall too, the hand focuses the wall; the grenade goes off all the
        // same, with no user to leave out.
        output = Play.Run(Scenes.Teams, spawn.Concat(new[] { "move Grenade -5 0 0", "press 1 \"Hand 1\"", "frame", "touch Player1/RightHand Grenade 1",
            "frame 2", "touch Player1/RightHand Level/WallLeft 1", "frame 2", "press 1 \"Hand 1 Use\"", "frame 2" }).ToArray());
        Assert.Equal(1, Count(output, "effect Explosion"));
    }

    [Fact]
    public void ProjectilesSpawnTheirImpactsAndEffects()
    {
        string[] twoPlayers = JoinTwo.Concat(new[] { "wait 6", "enter Player1/Body ItemSwitch" }).ToArray();
        string[] threePlayers = JoinTwo.Concat(new[] { "press 3 Select", "release 3 Select", "wait 6", "enter Player1/Body ItemSwitch" }).ToArray();
        string shoot = "release 1 \"Hand 1 Use\"";

        // A paintball too slow for the wall does nothing; fast, its colour splashes, and a drop
        // leaves a decal under the splash.
        string output = Play.Run(Scenes.FreeForAll, twoPlayers.Concat(GrabAndUse("PaintGun", "frame 2", shoot, "touch Paintball Level/WallLeft 4", "touch Paintball Level/WallLeft 10", "particle PaintSplash Level/Floor", "frame 2")).ToArray());
        Color paintColor = Object.FindObjectOfType<Gun>().firedPrefabs[0].advancedOptions.Color1;
        Liquid splash = Object.FindObjectOfType<Liquid>();
        Assert.Equal(1, Count(output, "effect PaintSplash"));
        Assert.Contains(paintColor, new[] { Color.red, Color.green, new Color(0f, 0f, 1f, 1f), Color.yellow });
        Assert.Equal(paintColor, splash.effects[0].main.startColor.color);
        Assert.Equal(1, Count(output, "effect PaintDecal"));
        Assert.Same(splash.transform, Object.FindObjectOfType<DecalEffect>().transform.parent);

        // Lazer shots glow in the gun's colour; metal needs a harder hit, then sparks with the
        // gun's gradient.
        output = Play.Run(Scenes.Teams, threePlayers.Concat(GrabAndUse("LazerGun", "wait 0.3", shoot, "touch LazerBullet Level/Spikes 10", "touch LazerBullet Level/Spikes 20")).ToArray());
        Gun lazerGun = Object.FindObjectOfType<Gun>();
        Assert.Equal(Color.cyan * 2f, Object.FindObjectOfType<LazerBullet>().meshRenderer.sharedMaterial.GetColor("_EmissionColor"));
        Assert.Equal(1, Count(output, "effect Spark"));
        InOrder(output, "effect Spark", "effect Impact");
        Assert.Same(lazerGun.firedPrefabs[0].advancedOptions.Gradient1, Object.FindObjectOfType<SpecialEffect>().effects[0].colorOverLifetime.color.gradient);

        // Made without a trail, a lazer shot glows all the same.
        Play.RunWith(() =>
        {
            Object.Destroy(Play.Prefab("LazerBullet").GetComponent<TrailRenderer>());
            EngineHost.Frame();
        }, Scenes.Teams, threePlayers.Concat(GrabAndUse("LazerGun", "wait 0.3", shoot)).ToArray());
        Assert.Equal(Color.cyan * 2f, Object.FindObjectOfType<LazerBullet>().meshRenderer.sharedMaterial.GetColor("_EmissionColor"));

        // A sticky bullet stays stuck where it hits, and each hard hit spawns an impact.
        output = Play.Run(Scenes.Survival, JoinTwo.Concat(new[] { "wait 8", "enter Player1/Body ItemSwitch" }).Concat(GrabAndUse("StickyGun", "frame 2", shoot, "touch StickyBullet Level/WallLeft 10", "touch StickyBullet Level/Floor 10")).ToArray());
        StickableBullet sticky = Object.FindObjectOfType<StickableBullet>();
        Assert.Contains(sticky.sss.ConnectedObjectDataLists, d => d._gameObject.name == "WallLeft");
        Assert.Equal(2, Count(output, "effect Impact"));
    }

    [Fact]
    public void ALethalHitKillsAndTheUnitComesBackWhole()
    {
        string[] kill = { "press 1 Select", "release 1 Select", "move Player1/LeftHand -3 3 0", "touch Player1/Head Level/Floor 20" };

        // A torn-off hand breaks and kills nobody; the head hit kills: death objects, drag, layer,
        // emission, the grey repaint, and the death blow's force on this unit alone.
        string output = Play.Run(Scenes.FreeForAll, kill.Concat(new[] { "frame" }).ToArray());
        InOrder(output, "limb Player 1: LeftHand off", "effect Impact", "death Player 1", "limb Player 1: Head off");
        Assert.Equal(1, Count(output, "death Player 1"));
        Player player = Object.FindObjectOfType<Player>();
        Assert.Equal((true, true, false), (player.Dead, player.enableOnDeath[0].activeSelf, player.enableOnAlive[0].activeSelf));
        Assert.All(player.unitRigidbodys, r => Assert.Equal((0f, 0, "Player"), (r.drag, r.gameObject.layer, r.tag)));
        Assert.Equal(Color.black, player.headRenderer.material.GetColor("_EmissionColor"));
        Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1f), player.bodyRenderer.material.color);
        CGF blow = Object.FindObjectOfType<PlayerHit>().cgf;
        Assert.Equal(player.unitRigidbodys.Select(r => r.gameObject), blow._filterProperties._gameObjectFilter.Select(f => f._gameObject));

        // Untagged after the delay.
        Play.Run(Scenes.FreeForAll, kill.Concat(new[] { "wait 5.2" }).ToArray());
        Assert.All(Object.FindObjectOfType<Player>().unitRigidbodys, r => Assert.Equal("Untagged", r.tag));

        // The slot counts down its respawn delay; the body comes back whole and in its colours.
        output = Play.Run(Scenes.FreeForAll, kill.Concat(new[] { "wait 3.2", "press 1 Select", "release 1 Select" }).ToArray());
        InOrder(output, "death Player 1", "text P1Text: 1.00", "spawn Player 1", "limb Player 1: Head on", "limb Player 1: LeftHand on");
        player = Object.FindObjectOfType<Player>();
        Assert.False(player.Dead);
        Assert.All(player.unitRigidbodys, r => Assert.Equal("Player", r.tag));
        Assert.Equal(Color.white, player.bodyRenderer.material.color);
    }

    /// <summary>
    /// Player 1 holds player 2 with both hands while player 2 dies and respawns, then holds the
    /// goal resource with both hands as it scores: each time both hands let go.
    /// </summary>
    [Fact]
    public void EveryStickLetsGoWhenTheHeldObjectDespawns()
    {
        string output = Play.Run(Scenes.FreeForAll, JoinTwo.Concat(new[]
        {
            "wait 6", "press 1 \"Hand 1\"", "press 1 \"Hand 2\"", "frame",
            "touch Player1/RightHand Player2/Head 1", "touch Player1/LeftHand Player2/Body 1", "frame 2",
            "touch Player2/Head Level/Floor 20", "wait 3.2", "press 2 Select", "release 2 Select",
            "touch Player1/RightHand GoalResource 1", "touch Player1/LeftHand GoalResource 1", "frame 2",
            "enter GoalResource ScoreArea1", "frame",
        }).ToArray());
        InOrder(output, "death Player 2", "spawn Player 2", "score Player 1: 1");
        Assert.Equal(new[] { 1, 1, 2 }, new[] { "Head", "Body", "GoalResource" }.Select(held => Count(output, "release Player 1: " + held)));
    }
}
