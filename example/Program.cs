// Example host: a console program doing the engine's part. It loads the main menu, then reads commands
// from standard input, one per line, and prints what a player would see change.
//
// Commands (each runs at least one frame of 0.02 s; names may be "quoted"; # starts a comment):
//   wait <seconds>                 run frames until that much real time has passed
//   frame [n]                      run n frames (1)
//   press|release <player> <action>   a Rewired button of player 1-4 ("Select", "Hand 1" ...)
//   axis <player> <action> <value>    a Rewired axis, -1..1 ("Move Horizontal" ...)
//   key <KeyCode>                  press, then release a key on the next frame (F9, Escape ...)
//   keydown|keyup <KeyCode>        hold or let go of a key
//   mouse <x> <y>                  the pointer's screen position
//   mousemove <dx> <dy>            mouse movement for one frame
//   click <object>                 a pointer click on a button, toggle or link
//   touch <object> <object> <speed>   a collision between the two at that speed
//   enter|exit <object> <trigger>  an object goes into (stays in until exit) or out of a trigger
//   move <object> <x> <y> <z>      put an object somewhere (the host moves what physics would)
//   push <object> <x> <y> <z> [<spin x> <spin y> <spin z>]   a hit gives the body that velocity (and spin)
//   particle <object> <other>      a particle of the object's particle system hits the other
//   load <index or name>           load a scene now
// Objects are live scene objects found by name (a "(Clone)" suffix ignored), or by a path of
// names such as Player1/RightHand.
//
// Output, one line per change: scene, window, menu, state, character, text, spawn, effect,
// death, limb, grab, release, sound, score, winner, timescale, music, pause, loading, camera,
// capture, cursor, lazer, lazers, track, listener, wave, switch, door, ammo, grid, toggle, antialiasing,
// move, hand, url, quit.
// "error ..." for a line that could not be run.
using System.IO;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Options: --seed N (random draws, default 1), --prefs DIR (where PlayerPrefs is kept),
    /// --scene N (the scene to start in, default the main menu). Other arguments are left for the
    /// game's own command-line triggers. Exits with 1 when a line could not be run.
    /// </summary>
    public static int Main(string[] args)
    {
        int seed = 1;
        int scene = Scenes.Menu;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed")
                seed = int.Parse(args[++i]);
            else if (args[i] == "--prefs")
                EngineHost.PlayerPrefsFolder = Path.GetFullPath(args[++i]);
            else if (args[i] == "--scene")
                scene = int.Parse(args[++i]);
        }
        Random.InitState(seed);

        int failed = 0;
        using (Session session = new Session(System.Console.Out))
        {
            session.Start(scene);
            string line;
            while ((line = System.Console.In.ReadLine()) != null)
            {
                if (!session.Execute(line))
                    failed++;
            }
        }
        return failed == 0 ? 0 : 1;
    }
}
