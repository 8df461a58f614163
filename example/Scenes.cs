// Example host: the build settings' scene list: the main menu and one arena per game mode.
using UnityEngine;

public static class Scenes
{
    public const int Menu = 0;
    public const int FreeForAll = 1;
    public const int Teams = 2;
    public const int Survival = 3;

    public static readonly string[] Names = { "Menu", "FreeForAll", "Teams", "Survival" };

    /// <summary>
    /// Registers every scene with the engine under its build index and name; each is built when
    /// it loads.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(Menu, Names[Menu], MenuScene.Build);
        EngineHost.RegisterScene(FreeForAll, Names[FreeForAll], () => ArenaScene.Build(GameProfile.GameMode.FreeForAll));
        EngineHost.RegisterScene(Teams, Names[Teams], () => ArenaScene.Build(GameProfile.GameMode.Teams));
        EngineHost.RegisterScene(Survival, Names[Survival], () => ArenaScene.Build(GameProfile.GameMode.Survival));
    }
}
