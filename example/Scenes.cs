/*
 * The scenes the example plays, as the game's scene files would hold them: the title screen, a
 * small first level and the map. Host work only: objects, components and their
 * serialized values.
 */
using UnityEngine;

public static class Scenes
{
    public static void Entry()
    {
        Prefabs.TitleScreen();
    }

    public static void Level1()
    {
        Prefabs.MainCamera(0f, 2f);
        Prefabs.Ground(10f, -0.5f, 30f, 1f);
        Prefabs.Ground(4.5f, 0.55f, 1f, 1.1f);
        Prefabs.Trigger("Jumper", 8f, 0.3f, 0.6f, 0.6f);
        PlayerManager manager = Prefabs.PlayerManager(0f, 0.5f);
        Prefabs.VirtualCamera(manager.transform);
        GameObject fade = manager.fadeScreen;

        Prefabs.Enemy(typeof(Furby), 12f, 0.25f, true);

        GameObject border = Prefabs.Trigger("Border", 10f, -6f, 40f, 1f);
        border.AddComponent<Border>().screenFade = fade;
        GameObject exit = Prefabs.Trigger("Exit", 20f, 0.5f, 0.5f, 1f);
        Exit exitScript = exit.AddComponent<Exit>();
        exitScript.screenFade = fade;
        exitScript.sceneToLoad = "Map";
        Prefabs.Set(exitScript, "levelNo", 2);

        Prefabs.Hud();
    }

    public static void Map()
    {
        Prefabs.MainCamera();
        Prefabs.Map();
    }
}
