// The heroes as PlayerManager spawns them: Controller2D's moves, ledges, bars and deaths.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the spawned hero through key presses, static button flags and hand-placed triggers, and
/// checks positions, heights and flags frame by frame. Fred's tests cover running, jump height by
/// hold time, ledges, the swing's hit box, slopes, mills, a moving wheel, water and damage.
/// Barney's tests cover the differences: higher jumper launches, rocks, bars and no ledge grab.
/// Level1 registers a reloadable scene so that hearts, saved lives, reloads and game over can be
/// followed across loads. The y 0.45 that recurs is where a standing hero's center rests on ground
/// whose top is at y 0.
/// </summary>
public class HeroTests : GameTest
{
    [Fact]
    public void FredLandsOnGroundAndStopsAtAWallAndACeiling()
    {
        Level(0f, 2f);
        // This wall spans x 1.5 to 2.5 and y 0 to 2. Fred stops at x 1.3, 0.2 short of its face.
        Prefabs.Ground(2f, 1f, 1f, 2f);
        // This thin ceiling spans y 1.5 to 1.7. A jump peaking at 1.05 puts his top at 1.5, 0.45
        // above his center, matching the standing height.
        Prefabs.Ground(-2f, 1.6f, 1f, 0.2f);
        Host.RunSeconds(1f);
        Assert.Equal("Fred", Hero.name);
        Assert.Equal(0.45f, Hero.transform.position.y, 2);
        Assert.True(Hero.GetComponent<Controller2D>().collisions.below);

        Hold(KeyCode.RightArrow, 1.5f);
        Assert.Equal(1.3f, Hero.transform.position.x, 2);

        Hold(KeyCode.LeftArrow, 1.35f);
        Assert.InRange(Hero.transform.position.x, -2.3f, -1.7f);
        Input.PressKey(KeyCode.Space);
        float top = 0f;
        // The condition records the highest y on each frame and never passes 2 under the ceiling,
        // so the full 0.5 s runs and top ends as the peak.
        Host.RunUntil(() => (top = Mathf.Max(top, Hero.transform.position.y)) > 2f, 0.5f);
        Assert.Equal(1.05f, top, 2);
    }

    static Vector3 Pos { get { return Hero.transform.position; } }

    static void At(float x, float y)
    {
        Assert.Equal(x, Pos.x, 2);
        Assert.Equal(y, Pos.y, 2);
    }

    // Presses Space, lets it go after the given time and returns how high the hero rose before landing.
    static float JumpHeight(float hold)
    {
        float start = Pos.y, top = start;
        Input.PressKey(KeyCode.Space);
        // The loop is capped at 240 frames. The f < 2 guard keeps it from stopping at once while
        // collisions.below is still true from the take-off.
        for (int f = 0; f < 240 && (f < 2 || !Hero.GetComponent<Controller2D>().collisions.below); f++)
        {
            // The release frame is hold × 60: 0 releases before the first step, and 1 releases at
            // frame 60.
            if (f == (int)(hold * 60f)) Input.ReleaseKey(KeyCode.Space);
            Host.Step();
            top = Mathf.Max(top, Pos.y);
        }
        // A second release covers a landing that ends the loop before the release frame came.
        Input.ReleaseKey(KeyCode.Space);
        return top - start;
    }

    [Fact]
    public void FredRunsOnTheArrowsJumpsByTheHoldAndTwiceAsFastOffAJumper()
    {
        Level();
        // Setting the static flag moves him as the on-screen right button would. After 0.4 s he is
        // at x 0.8 to 1.
        DirectionButton.dirRight = true;
        Host.RunSeconds(0.4f);
        DirectionButton.dirRight = false;
        Host.Step();
        Assert.InRange(Pos.x, 0.8f, 1f);

        // A jump held for a full second rises 1.4 to 1.55, while a tap rises only 0.6 to 0.8.
        Assert.InRange(JumpHeight(1f), 1.4f, 1.55f);
        Assert.InRange(JumpHeight(0f), 0.6f, 0.8f);

        // A tap from the jumper under him rises 5.5 to 6.1, about four times the held jump.
        Prefabs.Trigger("Jumper", 1f, 0.5f);
        Host.Step();
        Assert.InRange(JumpHeight(0f), 5.5f, 6.1f);
    }

    [Fact]
    public void FredGrabsALedgeWhileTheJumpIsHeldAndClimbsOnW()
    {
        Level();
        // This block spans x 0.7 to 1.7 with its top at y 1.4. Fred halts at x 0.5, again 0.2
        // short of the face.
        Prefabs.Ground(1.2f, 0.7f, 1f, 1.4f);
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.Equal(0.5f, Pos.x, 2);

        // A tapped jump passes the ledge without a grab. Only the held Space, pressed next, makes
        // him hang.
        JumpHeight(0f);
        Assert.False(Fred.hanging);

        Input.PressKey(KeyCode.Space);
        Host.RunSeconds(0.5f);
        Assert.True(Fred.hanging);
        // He hangs at y 1.05, 0.35 below the ledge top of 1.4.
        At(0.51f, 1.05f);
        // The Animator is put into FredHang by hand before W is pressed.
        Hero.GetComponent<Animator>().Play("FredHang");
        Input.PressKey(KeyCode.W);
        Host.RunSeconds(1f);
        Assert.False(Fred.climbing);
        // After the climb he stands on top: 1.4 + 0.45 = 1.85, at x 0.92 on the block.
        At(0.92f, 1.85f);
        Assert.True(Hero.GetComponent<Controller2D>().collisions.below);
    }

    [Fact]
    public void FredsSwingArmsTheHitBoxInFredHitAndEndsAtFredHit_2()
    {
        Level();
        Host.RunSeconds(0.3f);
        Animator anim = Hero.GetComponent<Animator>();
        // The hit box is the BoxCollider2D on the hero's first child.
        BoxCollider2D hitBox = Hero.transform.GetChild(0).GetComponent<BoxCollider2D>();
        // The first pass starts the swing with the Z key, and the second with the static
        // HitButton.hitting flag.
        foreach (bool button in new[] { false, true })
        {
            if (button) HitButton.hitting = true; else Input.PressKey(KeyCode.Z);
            Host.Step();
            Input.ReleaseKey(KeyCode.Z);
            Assert.True(Fred.hitting);
            Assert.False(hitBox.enabled);
            // The hit box switches on only once the Animator plays FredHit. Setting the sprite to
            // FredHit_2 by hand then ends hitting within 0.05 to 0.15 s.
            anim.Play("FredHit");
            Host.Step();
            Assert.True(hitBox.enabled);
            Hero.GetComponent<SpriteRenderer>().sprite = Prefabs.Sprite("FredHit_2");
            Host.RunSeconds(0.05f);
            Assert.True(Fred.hitting);
            Host.RunSeconds(0.1f);
            Assert.False(Fred.hitting);
            anim.Play("FredIdle");
            Hero.GetComponent<SpriteRenderer>().sprite = Prefabs.Sprite("FredIdle");
            Host.Step();
            Assert.False(hitBox.enabled);
        }
    }

    [Fact]
    public void SlopesAndMillsPushFredAndAWheelCarriesHim()
    {
        Level();
        Host.RunSeconds(0.3f);
        // A SlopeLeft over him sets "sliding" and turns him left (scale x −1). He slides to x −1
        // to −0.7 and stops.
        Prefabs.Trigger("SlopeLeft", 0f, 0.5f);
        Host.RunSeconds(0.1f);
        Assert.True(Hero.GetComponent<Animator>().GetBool("sliding"));
        Assert.Equal(-1f, Hero.transform.localScale.x);
        Host.RunSeconds(0.5f);
        Assert.InRange(Pos.x, -1f, -0.7f);
        Assert.False(Hero.GetComponent<Animator>().GetBool("sliding"));

        // This mill covers x −3 to −1 and pushes him past x −1.5.
        Prefabs.Trigger("MillLeft", -2f, 0.5f, 2f, 1f);
        Host.RunSeconds(0.5f);
        Assert.True(Pos.x < -1.5f);

        // The wheel block spans x 1.5 to 2.5 with its top at y 1. Dropped from 1.5, Fred lands at
        // 1 + 0.45 = 1.45.
        GameObject wheel = Prefabs.Ground(2f, 0.5f, 1f, 1f);
        StoneWheel stone = wheel.AddComponent<StoneWheel>();
        stone.passengerMask = LayerMask.GetMask("Player");
        Prefabs.Trigger("Wheel", 2f, 0.55f, 1f, 1.1f).transform.SetParent(wheel.transform);
        Hero.transform.position = new Vector3(2f, 1.5f);
        Host.RunSeconds(0.5f);
        stone.move = new Vector3(3f, 0f);
        Host.RunSeconds(0.5f);
        Assert.True(Fred.onWheel);
        // After its move is set, the wheel carries him to x 3.4 to 3.5, about 1.5 right of where
        // he stood.
        Assert.InRange(Pos.x, 3.4f, 3.5f);
        Assert.Equal(1.45f, Pos.y, 2);
    }

    [Fact]
    public void InWaterFredSinksSlowlySwimsUpAndAWaterExitLaunchesHim()
    {
        // Both water triggers exist before Level() spawns Fred inside them. The water covers y 0
        // to 4, and the exit is the strip from 2.6 to 3.
        Prefabs.Trigger("Water", 0f, 2f, 4f, 4f);
        Prefabs.Trigger("WaterExit", 0f, 2.8f, 4f, 0.4f);
        Level(0f, 2f);
        Host.RunSeconds(0.5f);
        // Starting at y 2, he sinks only to 1.4 to 1.8 in half a second.
        Assert.InRange(Pos.y, 1.4f, 1.8f);
        Hold(KeyCode.Space, 0f);
        Host.RunSeconds(0.2f);
        Assert.True(Fred.velocity.y > 0f);
        // In the exit strip his upward speed is expected to pass 8 within one second, which
        // carries him above 3.5.
        Assert.True(Host.RunUntil(() => Fred.velocity.y > 8f, 1f));
        Host.RunSeconds(0.5f);
        Assert.True(Pos.y > 3.5f);
    }

    [Fact]
    public void AnEnemyOrWeaponCostsFredAHeartWithBounceAndBlinkTheLastWithout()
    {
        Level();
        Host.RunSeconds(0.3f);
        GameObject enemy = Prefabs.Trigger("Enemy", 0.5f, 0.5f);
        Host.Step();
        // Touching the enemy costs one heart, 3 → 2, and sets damaged.
        Assert.Equal(2, PlayerManager.heartCount);
        Assert.True(Fred.damaged);
        float top = 0f;
        // The condition keeps his peak and waits for damaged to clear. The bounce rises 0.35 to
        // 0.45 above the standing height of 0.45.
        Assert.True(Host.RunUntil(() => (top = Mathf.Max(top, Pos.y)) > 0f && !Fred.damaged, 3f));
        Assert.InRange(top - 0.45f, 0.35f, 0.45f);
        SpriteRenderer sprite = Hero.GetComponent<SpriteRenderer>();
        int hidden = 0;
        // The first clause is always true and only counts the frames with the sprite hidden until
        // canBeDamaged returns. 25 to 35 such frames are expected.
        Assert.True(Host.RunUntil(() => (hidden += sprite.enabled ? 0 : 1) >= 0 && Fred.canBeDamaged, 2f));
        Assert.InRange(hidden, 25, 35);
        // The blink ends by switching his box off and on: the enemy still touching him hurts again.
        Host.Step();
        Assert.Equal(1, PlayerManager.heartCount);
        Object.Destroy(enemy);
        Assert.True(Host.RunUntil(() => Fred.canBeDamaged, 3f));

        // The weapon takes the last heart without a bounce: damaged stays false and he stays at
        // (0, 0.45).
        Prefabs.Trigger("Weapon", 0f, 0.5f);
        Host.RunSeconds(0.5f);
        Assert.Equal(0, PlayerManager.heartCount);
        Assert.False(Fred.damaged);
        At(0f, 0.45f);
    }

    // Level() with Barney swapped in and landed.
    static void BarneyLevel()
    {
        Level();
        // A zero-length tap of Q swaps Fred for Barney.
        Hold(KeyCode.Q, 0f);
        Host.RunSeconds(0.3f);
        Assert.Equal("Barney", Hero.name);
    }

    [Fact]
    public void BarneyMovesLikeFredButGrabsNoLedgeIsHurtByEnemiesOnlyAndJumpsHigher()
    {
        BarneyLevel();
        Prefabs.Ground(1.2f, 0.7f, 1f, 1.4f);
        Hold(KeyCode.RightArrow, 0.5f);
        // A held jump rises as high as Fred's, but beside the same ledge he does not hang and
        // lands back at (0.5, 0.45).
        Assert.InRange(JumpHeight(1f), 1.4f, 1.55f);
        Assert.False(Barney.hanging);
        At(0.5f, 0.45f);

        Prefabs.Trigger("SlopeLeft", 0.5f, 0.5f);
        Host.RunSeconds(0.1f);
        Assert.True(Hero.GetComponent<Animator>().GetBool("sliding"));
        Host.RunSeconds(0.5f);
        // The slope at x 0.5 pushes him to x −0.5 to −0.2.
        Assert.InRange(Pos.x, -0.5f, -0.2f);

        Prefabs.Trigger("Jumper", 0f, 0.5f);
        Host.Step();
        // A tap from the jumper rises 7.6 to 8.1, against Fred's 5.5 to 6.1.
        Assert.InRange(JumpHeight(0f), 7.6f, 8.1f);
        Prefabs.Trigger("Water", 0f, 1f, 2f, 2f);
        // Two steps let him enter the water, which covers y 0 to 2. There a tap rises only 0.75 to
        // 0.9.
        Host.Step(2);
        Assert.InRange(JumpHeight(0f), 0.75f, 0.9f);

        // A weapon touching him for 0.05 s leaves his 3 hearts, while an enemy still takes one.
        Object.Destroy(Prefabs.Trigger("Weapon", 0f, 0.5f), 0.05f);
        Host.Step();
        Assert.Equal(3, PlayerManager.heartCount);
        Prefabs.Trigger("Enemy", 0f, 0.5f);
        Host.Step();
        Assert.Equal(2, PlayerManager.heartCount);
        Assert.True(Barney.damaged);
    }

    [Fact]
    public void BarneyShootsOneRockAtATime()
    {
        BarneyLevel();
        Hold(KeyCode.Z, 0f);
        GameObject rock = GameObject.FindGameObjectWithTag("Projectile");
        Assert.NotNull(rock);
        Assert.True(Barney.hitting);
        // Setting the sprite to BarneyHit_3 by hand ends hitting within two frames.
        Hero.GetComponent<SpriteRenderer>().sprite = Prefabs.Sprite("BarneyHit_3");
        Host.Step(2);
        Assert.False(Barney.hitting);
        Hold(KeyCode.Z, 0f);
        // A second Z while the first rock still flies adds no rock.
        Assert.Single(GameObject.FindGameObjectsWithTag("Projectile"));
        float x = 0f;
        // x is updated on each frame the rock exists, so it ends as the rock's last position
        // before it is gone. That position is expected at 8.5 to 9.2.
        Assert.True(Host.RunUntil(() => rock == null || (x = rock.transform.position.x) < 0f, 1.5f));
        Assert.InRange(x, 8.5f, 9.2f);

        GameObject enemy = Prefabs.Trigger("Enemy", 3f, 0.5f);
        Hold(KeyCode.Z, 0f);
        rock = GameObject.FindGameObjectWithTag("Projectile");
        Assert.True(Host.RunUntil(() => rock == null || (x = rock.transform.position.x) < 0f, 1f));
        // An enemy at x 3 stops the rock between x 2 and 3.
        Assert.InRange(x, 2f, 3f);

        // Past the first screen the camera has followed him, so the shot flies on to its edge.
        Object.Destroy(enemy);
        // This ground spans x 5 to 35 and continues the first strip, so he can run on.
        Prefabs.Ground(20f, -0.5f, 30f, 1f);
        Hold(KeyCode.RightArrow, 6f);
        Assert.InRange(Pos.x, 15f, 16f);
        Hold(KeyCode.Z, 0f);
        rock = GameObject.FindGameObjectWithTag("Projectile");
        Assert.True(Host.RunUntil(() => rock == null || (x = rock.transform.position.x) < 0f, 1.5f));
        // The limit is measured from his own x, 15 to 16 here, and stays 8.5 to 9.2.
        Assert.InRange(x - Pos.x, 8.5f, 9.2f);
    }

    [Fact]
    public void BarneyHangsFromABarWalksAlongAndClimbsOnTop()
    {
        BarneyLevel();
        GameObject bar = Make("Bar", 0f, 1.6f, typeof(BoxCollider2D), typeof(Bar));
        bar.tag = "Bar";
        bar.layer = 11;
        bar.GetComponent<BoxCollider2D>().size = new Vector2(3f, 0.1f);
        // The bar's first child holds its two end stops, boxes placed 1.6 left and right of it.
        GameObject ends = Make("Ends", 0f, 1.1f, typeof(BoxCollider2D), typeof(BoxCollider2D));
        // The stops are at ±1.6 with width 0.2, so their inner faces sit at ±1.5 and Barney halts
        // at ±1.3, 0.2 short of each.
        ends.layer = LayerMask.NameToLayer("Ground");
        ends.transform.SetParent(bar.transform);
        BoxCollider2D[] stops = ends.GetComponents<BoxCollider2D>();
        for (int i = 0; i < 2; i++)
        {
            stops[i].size = new Vector2(0.2f, 1f);
            stops[i].offset = new Vector2(i == 0 ? -1.6f : 1.6f, 0f);
        }

        Input.PressKey(KeyCode.Space);
        Host.RunSeconds(0.5f);
        Assert.True(Barney.hanging);
        // He hangs at y 1.1, 0.5 below the bar's center of 1.6.
        At(0f, 1.1f);
        Input.PressKey(KeyCode.RightArrow);
        Host.RunSeconds(0.2f);
        Assert.True(Hero.GetComponent<Animator>().GetBool("hangWalking"));
        Host.RunSeconds(0.5f);
        Input.ReleaseKey(KeyCode.RightArrow);
        Host.Step();
        At(1.3f, 1.1f);
        Hold(KeyCode.LeftArrow, 2f);
        At(-1.3f, 1.1f);

        Input.PressKey(KeyCode.W);
        Host.Step();
        // While he climbs, the bar is expected as a "Platform" on layer 8. After the climb, and
        // once Space is released, it returns to "Bar" on layer 11.
        Assert.Equal("Platform", bar.tag);
        Assert.Equal(8, bar.layer);
        Assert.True(Host.RunUntil(() => !Barney.climbing, 1f));
        Input.ReleaseKey(KeyCode.Space);
        Host.RunSeconds(0.6f);
        Assert.Equal("Bar", bar.tag);
        Assert.Equal(11, bar.layer);
        // He stands on the bar at 1.65 + 0.45 = 2.1, at the x −1.3 he hung from.
        At(-1.3f, 2.1f);
        Assert.True(Hero.GetComponent<Controller2D>().collisions.below);
    }

    // "Level1" as a scene PlayerManager can reload: a camera, ground 10 wide and the manager, which
    // build sets as the scene holds it; the save holds a game with the given lives.
    static PlayerManager Level1(int lives, System.Action<PlayerManager> build)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        SaveManager save = Make("Save").AddComponent<SaveManager>();
        save.NewGame();
        save.lifeCount = lives;
        // The save with the given lives is written before the scene loads.
        SaveData.SaveGame(save);
        // The registered builder runs on every load of "Level1", so a reload rebuilds the same
        // camera, ground and manager.
        Host.RegisterScene("Level1", () => { Prefabs.MainCamera(); Prefabs.Ground(0f, -0.5f, 10f, 1f); build(Prefabs.PlayerManager(0f, 0.5f)); });
        Host.LoadScene("Level1");
        Host.Step();
        return GameObject.Find("PlayerManager").GetComponent<PlayerManager>();
    }

    [Fact]
    public void PlayerManagerSwapsKeepingTheFacingButNotWhileASpellCurses()
    {
        PlayerManager manager = Level();
        // The spell touches him for 0.05 s but curses him for about 4 s: still cursed at 3.9 s and
        // free by 4.0 s. Meanwhile Z and Q have no effect.
        Object.Destroy(Prefabs.Trigger("Spell", 0f, 0.5f), 0.05f);
        Host.Step();
        Hold(KeyCode.Z, 0f);
        Hold(KeyCode.Q, 0f);
        Assert.Equal("Fred", Hero.name);
        Assert.False(Fred.hitting);
        Host.RunSeconds(3.9f);
        Assert.True(Fred.cursed);
        Host.RunSeconds(0.1f);
        Assert.False(Fred.cursed);

        BoxCollider2D jumper = Prefabs.Trigger("Jumper", 0f, 0.5f, 0.2f, 1f).GetComponent<BoxCollider2D>();
        Hold(KeyCode.LeftArrow, 0.2f);
        Host.Step();
        // After walking, the manager's x matches the hero's.
        Assert.Equal(Pos.x, manager.transform.position.x, 2);
        // The narrow jumper's box is expected off after he walks left, and back on after the swap.
        Assert.False(jumper.enabled);
        Hold(KeyCode.Q, 0f);
        Assert.True(jumper.enabled);
        Assert.Equal("Barney", Hero.name);
        // Each swap keeps the facing: scale x is −1 after Q, and again after the SwapButton.swap
        // flag swaps back.
        Assert.Equal(-1f, Hero.transform.localScale.x);
        SwapButton.swap = true;
        Host.Step();
        Assert.Equal("Fred", Hero.name);
        Assert.Equal(-1f, Hero.transform.localScale.x);
    }

    [Fact]
    public void HeartsAndHeroByStageKind()
    {
        // A plain stage gives 3 hearts, and boss and bird stages give 5. A bird stage spawns no
        // object tagged "Player".
        Level1(3, m => { });
        Assert.Equal(3, PlayerManager.heartCount);
        Level1(3, m => m.bossStage = true);
        Assert.Equal(5, PlayerManager.heartCount);
        Level1(3, m => m.birdStage = true);
        Assert.Equal(5, PlayerManager.heartCount);
        Assert.Null(Hero);
        PlayerManager manager = Level1(3, m => { m.surfBoard = true; Make("SurfBoard", 2f, 1f); });
        Host.Step();
        // With a surf board, the manager moves to the board's (2, 1) raised by 0.416.
        Assert.Equal(new Vector3(2f, 1.416f), manager.transform.position);
    }

    [Fact]
    public void TheLastHeartCostsASavedLifeAndTheLevelReloads()
    {
        Level1(3, m => { });
        PlayerManager.heartCount = 1;
        Prefabs.Trigger("Enemy", 0f, 0.5f);
        Host.Step(2);
        Assert.True(Controller2D.isDead);
        // Dying on the last heart writes one life less to the save, 3 → 2, at once.
        Assert.Equal(2, SaveData.LoadGame().lifeCount);
        Assert.False(Hero.GetComponent<Fred>().enabled);
        Host.RunSeconds(2.9f);
        Assert.Single(Host.loadedScenes);
        Host.RunSeconds(0.2f);
        // The reload comes between 2.9 and 3.1 s after death. The new load clears isDead and keeps
        // 2 lives.
        Assert.Equal(new[] { "Level1", "Level1" }, Host.loadedScenes);
        Host.Step();
        Assert.Equal(2, Controller2D.lifeCount);
        Assert.False(Controller2D.isDead);
    }

    [Fact]
    public void ADeadlyObjectTakesTheLastLifeOnceThenGameOver()
    {
        Level1(1, m => { });
        Prefabs.Trigger("DeadlyObject", 0f, 0.5f);
        Host.RunSeconds(1f);
        Assert.True(Controller2D.isDead);
        // With one life, the deadly object leaves 0 both in memory and in the save. "GameOver" is
        // active by 3.1 s.
        Assert.Equal(0, Controller2D.lifeCount);
        Assert.Equal(0, SaveData.LoadGame().lifeCount);
        Host.RunSeconds(2.1f);
        Assert.Equal("GameOver", Host.activeScene);
    }

    [Fact]
    public void ABorderSavesALifeLessThenReloadsOrGameOver()
    {
        Level1(2, m =>
        {
            // The manager starts at x 7, past the ground's end at 5, so the hero falls to the
            // border at y −3.
            m.transform.position = new Vector3(7f, 0.5f);
            Prefabs.Trigger("Border", 7f, -3f, 4f, 1f).AddComponent<Border>().screenFade = m.fadeScreen;
        });
        Assert.True(Host.RunUntil(() => Border.isDead, 2f));
        // The border saves 2 → 1 without setting Controller2D.isDead. It reloads near 2 s, and the
        // fall there takes the last life and leads to "GameOver".
        Assert.Equal(1, SaveData.LoadGame().lifeCount);
        Assert.False(Controller2D.isDead);
        Host.RunSeconds(1.95f);
        Assert.Single(Host.loadedScenes);
        Host.RunSeconds(0.1f);
        Assert.Equal(2, Host.loadedScenes.Count);
        Assert.True(Host.RunUntil(() => Host.activeScene == "GameOver", 4f));
        Assert.Equal(0, SaveData.LoadGame().lifeCount);
    }
}
