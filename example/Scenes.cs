/*
 * The scenes the example plays, as the game's scene files would hold them: the title screen, a
 * small first level and the map. Host work only: objects, components and their
 * serialized values.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Entry()
    {
        Prefabs.MainCamera();
        GameObject entryObject = new GameObject("Entry");
        entryObject.AddComponent<SaveManager>();
        Entry entry = entryObject.AddComponent<Entry>();
        entry.header = Animated("Header");
        entry.tapToStart = new GameObject("TapToStart");
        Animated("TapText").transform.SetParent(entry.tapToStart.transform);
        entry.mainButtons = new[] { Animated("Continue"), Animated("NewGame"), Animated("Settings"), Animated("Exit") };
        entry.newGameWarning = new GameObject("NewGameWarning");
        entry.fadeScreen = new GameObject("FadeScreen");
    }

    public static void Level1()
    {
        Prefabs.MainCamera(0f, 2f);
        Prefabs.Ground(10f, -0.5f, 30f, 1f);
        Prefabs.Ground(4.5f, 0.55f, 1f, 1.1f);
        Prefabs.Trigger("Jumper", 8f, 0.3f, 0.6f, 0.6f);
        PlayerManager manager = Prefabs.PlayerManager(0f, 0.5f);
        GameObject fade = manager.fadeScreen;

        GameObject enemy = new GameObject("Furby");
        enemy.tag = "Enemy";
        enemy.transform.position = new Vector3(12f, 0.25f);
        enemy.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<AudioSource>().playOnAwake = false;
        EnemyController controller = enemy.AddComponent<EnemyController>();
        controller.playerRadius = 3f;
        controller.speed = 0.5f;
        controller.deathClip = Prefabs.Clip("EnemyHit");
        controller.hitEffect = Host.Prefab(new GameObject("HitEffect"));
        enemy.AddComponent<Furby>();
        GameObject signal = new GameObject("Signal");
        signal.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        signal.GetComponent<BoxCollider2D>().isTrigger = true;
        signal.transform.SetParent(enemy.transform);
        signal.transform.localPosition = Vector3.zero;

        GameObject border = Prefabs.Trigger("Border", 10f, -6f, 40f, 1f);
        border.AddComponent<Border>().screenFade = fade;
        GameObject exit = Prefabs.Trigger("Exit", 20f, 0.5f, 0.5f, 1f);
        Exit exitScript = exit.AddComponent<Exit>();
        exitScript.screenFade = fade;
        exitScript.sceneToLoad = "Map";
        Prefabs.Set(exitScript, "levelNo", 2);

        ControllerManager hud = new GameObject("HUD").AddComponent<ControllerManager>();
        hud.gameObject.AddComponent<AudioSource>().playOnAwake = false;
        hud.lifeUpClip = Prefabs.Clip("LifeUp");
        hud.mainButtons = new[] { Button("Left"), Button("Right"), Button("Jump"), Button("Hit"), Button("Swap") };
        hud.climbButton = Button("Up");
        hud.panel = new GameObject("Panel");
        hud.lifeText = new GameObject("Lives").AddComponent<Text>();
        hud.starText = new GameObject("Stars").AddComponent<Text>();
        for (int i = 1; i <= 5; i++)
        {
            GameObject heart = new GameObject(i.ToString());
            heart.AddComponent<Image>();
            heart.AddComponent<HeartIcon>();
        }
    }

    public static void Map()
    {
        Prefabs.MainCamera();
        Prefabs.Map();
    }

    static GameObject Animated(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Animator>();
        return go;
    }

    static GameObject Button(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.AddComponent<Image>();
        return go;
    }
}
