/*
 * The start: plays the engine's part on the stand-in. It registers the title screen, a small first
 * level and the map, built from the game's classes, loads the title screen and plays as a person
 * would: tap to start, New Game, run, jump, grab and climb a ledge, swing the club at an enemy, swap
 * heroes and back, reach the exit, then the map walk to the next level. It prints each scene load
 * and, once per second of game time, what the game shows.
 */
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    static int reportedLoads, lastLives = -1;
    static bool enemyReported, exitReported;

    public static void Main()
    {
        string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        if (string.IsNullOrEmpty(path))
        {
            // A new player each run, in a folder of the example's own.
            path = Path.Combine(Path.GetTempPath(), "example-data");
            if (Directory.Exists(path)) Directory.Delete(path, true);
        }
        Host.Reset(path);
        Console.WriteLine("saves and preferences in " + Application.persistentDataPath);
        Host.RegisterScene("Entry", Scenes.Entry);
        Host.RegisterScene("1", Scenes.Level1);
        Host.RegisterScene("Map", Scenes.Map);
        Host.LoadScene("Entry");

        Entry entry = GameObject.Find("Entry").GetComponent<Entry>();
        Play(0.5f);
        entry.TapToStart();
        Play(2.5f);
        entry.NewGame();
        PlayUntil(() => Host.activeScene == "1", 5f);

        PlayUntil(() => Hero() != null, 1f);
        Console.WriteLine("run right to the wall and jump for the ledge");
        Input.PressKey(KeyCode.RightArrow);
        PlayUntil(() => Hero().GetComponent<Controller2D>().collisions.right, 5f);
        Input.PressKey(KeyCode.Space);
        PlayUntil(() => Fred.hanging, 2f);
        Input.ReleaseKey(KeyCode.RightArrow);
        // The engine would now play the hang clip.
        Hero().GetComponent<Animator>().Play("FredHang");
        Play(0.3f);
        Console.WriteLine((Fred.hanging ? "Fred hangs on the ledge at " + Hero().transform.position : "no ledge grabbed") + "; climb up on W");
        Tap(KeyCode.W);
        PlayUntil(() => !Fred.climbing, 2f);
        Console.WriteLine("Fred stands at " + Hero().transform.position);
        Input.ReleaseKey(KeyCode.Space);
        Hero().GetComponent<Animator>().Play("FredIdle");

        Console.WriteLine("run on to the enemy and swing the club");
        EnemyController enemy = GameObject.FindGameObjectWithTag("Enemy").GetComponent<EnemyController>();
        Input.PressKey(KeyCode.RightArrow);
        PlayUntil(() => enemy.transform.position.x - Hero().transform.position.x < 0.8f, 10f);
        Input.ReleaseKey(KeyCode.RightArrow);
        Prefabs.Swing(Hero());
        PlayUntil(() => enemy.isDead, 1f);

        Console.WriteLine("swap to Barney and back");
        Tap(KeyCode.Q);
        Play(1f);
        Tap(KeyCode.Q);
        Play(1f);

        Console.WriteLine("run to the exit");
        Input.PressKey(KeyCode.RightArrow);
        PlayUntil(() => Host.activeScene == "Map", 15f);
        Input.ReleaseKey(KeyCode.RightArrow);

        PlayUntil(() => Host.activeScene != "Map" || Application.quitRequested, 20f);
        Report();
        Console.WriteLine("done: " + (Host.activeScene == "2-1" ? "the map walked on to level 2" : "stopped in " + Host.activeScene));
    }

    static GameObject Hero() { return GameObject.FindGameObjectWithTag("Player"); }

    static void Tap(KeyCode key)
    {
        Input.PressKey(key);
        Play(0.05f);
        Input.ReleaseKey(key);
    }

    static void Play(float seconds) { PlayUntil(() => false, seconds); }

    static void PlayUntil(Func<bool> done, float maxSeconds)
    {
        for (int frame = 0; frame < maxSeconds * 60 && !Application.quitRequested && !done(); frame++)
        {
            Host.Step();
            while (reportedLoads < Host.loadedScenes.Count)
                Console.WriteLine("scene loaded: " + Host.loadedScenes[reportedLoads++]);
            if (Time.frameCount % 60 == 0) Report();
        }
    }

    static void Report()
    {
        string line = "t=" + Time.time.ToString("0") + "s scene " + Host.activeScene;
        GameObject hero = Hero();
        if (hero != null)
            line += ", " + hero.name + " at " + hero.transform.position + ", hearts " + PlayerManager.heartCount
                + ", lives " + Controller2D.lifeCount + ", stars " + Controller2D.starCount;
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        if (!enemyReported && enemy != null && enemy.GetComponent<EnemyController>().isDead) { line += ", enemy killed"; enemyReported = true; }
        if (lastLives >= 0 && Controller2D.lifeCount < lastLives) line += ", life lost";
        if (Host.activeScene == "1") lastLives = Controller2D.lifeCount;
        if (!exitReported && Exit.levelCleared) { line += ", exit reached"; exitReported = true; }
        Console.WriteLine(line);
    }
}
