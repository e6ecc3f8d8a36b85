// Stars and exits, reached by the hero PlayerManager spawns.
using UnityEngine;
using Xunit;

/// <summary>
/// Checks what happens when the hero reaches a level exit. Stars on the way are counted and
/// removed, the game is saved with the exit's level number, the lives and the stars, and the hero's
/// controller and Animator are switched off. The exit's scene loads only after a delay. Each test
/// builds a level with Level(), adds triggers, holds the right arrow and runs frames until
/// Exit.levelCleared turns true. The jewel variant swaps to Barney first and expects a longer wait
/// and its own sound.
/// </summary>
public class ExitTests : GameTest
{
    // An exit as a level holds it: a trigger with the fade screen, the scene to load and its level number.
    static Exit MakeExit(PlayerManager manager, bool jewel)
    {
        // At x 2 the exit lies on the path of a hero who starts at x 0 and runs right, within the
        // two seconds the tests allow.
        GameObject go = Prefabs.Trigger("Exit", 2f, 0.5f);
        if (jewel)
        {
            go.AddComponent<AudioSource>().clip = Prefabs.Clip("Jewel");
            go.AddComponent<SpriteRenderer>().sprite = Prefabs.Sprite("Jewel");
        }
        Exit exit = go.AddComponent<Exit>();
        exit.screenFade = manager.fadeScreen;
        exit.sceneToLoad = "Map";
        exit.isJewel = jewel;
        Prefabs.Set(exit, "levelNo", 2);
        return exit;
    }

    [Fact]
    public void StarsCountAndAnExitSavesStopsFredAndLoadsItsSceneAfterTheFade()
    {
        PlayerManager manager = Level();
        Prefabs.Trigger("Star", 0.5f, 0.5f, 0.3f, 0.3f);
        Prefabs.Trigger("Star", 1f, 0.5f, 0.3f, 0.3f);
        MakeExit(manager, false);
        Input.PressKey(KeyCode.RightArrow);
        Assert.True(Host.RunUntil(() => Exit.levelCleared, 2f));
        Assert.Equal(2, Controller2D.starCount);
        Assert.Null(GameObject.FindGameObjectWithTag("Star"));
        GameData data = SaveData.LoadGame();
        // Both stars, at x 0.5 and 1, lie on the path, so 2 are counted and saved. The 3 lives are
        // the ones a new game starts with, and the levelNo is the 2 set on the exit.
        Assert.Equal(new[] { 2, 3, 2 }, new[] { data.levelNo, data.lifeCount, data.starCount });
        Assert.False(Hero.GetComponent<Fred>().enabled);
        Assert.False(Hero.GetComponent<Animator>().enabled);
        Assert.True(manager.fadeScreen.activeSelf);
        // The load is expected in a window around one second: nothing is loaded after 0.95 s, and
        // "Map" is active by 1.05 s.
        Host.RunSeconds(0.95f);
        Assert.Empty(Host.loadedScenes);
        Host.RunSeconds(0.1f);
        Assert.Equal("Map", Host.activeScene);
    }

    [Fact]
    public void AJewelExitStopsBarneyWaitsFiveSecondsMoreAndSounds()
    {
        PlayerManager manager = Level();
        Make("SoundManager").tag = "SoundManager";
        Exit exit = MakeExit(manager, true);
        // A zero-length tap of Q swaps Fred for Barney, so Barney is the one who reaches the exit.
        Hold(KeyCode.Q, 0f);
        Assert.False(exit.GetComponent<AudioSource>().enabled);
        Input.PressKey(KeyCode.RightArrow);
        Assert.True(Host.RunUntil(() => Exit.levelCleared, 2f));
        Host.Step();
        Assert.False(Hero.GetComponent<Barney>().enabled);
        Assert.True(exit.GetComponent<AudioSource>().isActiveAndEnabled);
        Assert.False(exit.GetComponent<SpriteRenderer>().enabled);
        Assert.Null(GameObject.FindGameObjectWithTag("SoundManager"));
        // Nothing is loaded by 5.9 s and "Map" is active by 6.1 s, which puts the jewel exit's
        // wait near six seconds.
        Host.RunSeconds(5.9f);
        Assert.Empty(Host.loadedScenes);
        Host.RunSeconds(0.2f);
        Assert.Equal("Map", Host.activeScene);
    }
}
