// Breakables and rolling hazards, the camera helpers, the surf stage and the bird stage.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StageTests : GameTest
{
    // A new object with the given components, then T.
    static T Put<T>(string name, float x, float y, params System.Type[] others) where T : Component
    {
        // Make places the object and adds the listed component types; T is added last and
        // returned.
        return Make(name, x, y, others).AddComponent<T>();
    }

    static Barrel Barrel(float x)
    {
        Barrel b = Put<Barrel>("Barrel", x, 0.25f, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource));
        b.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        // The drop and the hit effect are registered as prefabs, so what spawns is found by its
        // (Clone) name.
        b.obj = Host.Prefab(Make("Heart"));
        b.hitEffect = Host.Prefab(Make("HitEffect"));
        return b;
    }

    [Fact]
    public void BarrelsBreakUnderClubOrRockAndARockBreaksAPile()
    {
        Level();
        Barrel clubbed = Barrel(0.7f), shot = Barrel(2.5f);
        BoulderThrow pile = Put<BoulderThrow>("Pile", 4.5f, 0.5f, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource));
        pile.boulder = new[] { Host.Prefab(Make("BoulderA")).AddComponent<Rigidbody2D>(), Host.Prefab(Make("BoulderB")).AddComponent<Rigidbody2D>() };
        Hold(KeyCode.Z, 0f);
        Hero.GetComponent<Animator>().Play("FredHit"); // as the swing's clip does
        // Two Steps let the swing land: the barrel hides its sprite and collider and drops the
        // heart at its own x, 0.7.
        Host.Step(2);
        Assert.False(clubbed.GetComponent<SpriteRenderer>().enabled || clubbed.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(0.7f, GameObject.Find("Heart(Clone)").transform.position.x);
        // The hit effect is gone by 0.9 s while the barrel is still there; the barrel is destroyed
        // between 0.9 and 1.05 s.
        Host.RunSeconds(0.9f);
        Assert.True(GameObject.Find("HitEffect(Clone)") == null && clubbed != null);
        Host.RunSeconds(0.15f);
        Assert.True(clubbed == null);

        Hold(KeyCode.Q, 0f); // Barney's rock breaks a barrel and is used up
        // The rock thrown at the second barrel hides its sprite and leaves no object tagged
        // Projectile behind.
        Hold(KeyCode.Z, 0.4f);
        Assert.False(shot.GetComponent<SpriteRenderer>().enabled);
        Assert.Null(GameObject.FindGameObjectWithTag("Projectile"));
        Hero.GetComponent<SpriteRenderer>().sprite = Prefabs.Sprite("BarneyHit_3");
        Host.RunSeconds(1f);
        Hold(KeyCode.Z, 0.5f);
        // The pile breaks where it stands: BoulderA spawns at about x 4.5, the pile's collider and
        // sprite turn off, and the pile is destroyed within 0.5 s.
        Assert.Equal(4.5f, GameObject.Find("BoulderA(Clone)").transform.position.x, 1);
        Assert.False(pile.GetComponent<Collider2D>().enabled || pile.GetComponent<SpriteRenderer>().enabled);
        Host.RunSeconds(0.5f);
        Assert.True(pile == null);
    }

    [Fact]
    public void RollingBouldersFallRollTurnAndComeEveryFiveSeconds()
    {
        // A floor with a wall 2 high at x 3 and at x -3, so a rolling boulder meets one either way
        // and turns.
        Prefabs.Ground(0f, -0.5f, 10f, 1f);
        Prefabs.Ground(3f, 1f, 1f, 2f);
        Prefabs.Ground(-3f, 1f, 1f, 2f);
        RollingBoulder maker = Put<RollingBoulder>("BoulderMaker", 0f, 2f);
        maker.boulderCreator = true;
        maker.boulder = Host.Prefab(Make("Boulder", 0f, 0f, typeof(CircleCollider2D), typeof(RollingBoulder)));
        maker.boulder.tag = "Enemy";
        // By 0.3 s the first boulder has dropped below y 1.5 at x 0, and by 1 s it has rolled
        // right to between x 1 and 2.
        Host.RunSeconds(0.3f);
        Transform boulder = GameObject.FindGameObjectWithTag("Enemy").transform;
        Assert.True(boulder.position.x == 0f && boulder.position.y < 1.5f);
        Host.RunSeconds(0.7f);
        Assert.InRange(boulder.position.x, 1f, 2f);
        Host.RunSeconds(1f);
        // A scale x of -1 at 2 s means the boulder has met the right wall, turned and rolled back
        // past x 0.
        Assert.True(boulder.localScale.x == -1f && boulder.position.x < 0f);
        // At 4.9 s only one boulder exists; the second has appeared by 5.1 s.
        Host.RunSeconds(2.9f);
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
        Host.RunSeconds(0.2f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
    }

    [Fact]
    public void BigBoulderRollsOnceTheHeroPassesAndBecomesGround()
    {
        Level(2f);
        BigBoulder big = Put<BigBoulder>("BigBoulder", 0f, 1f, typeof(BoxCollider2D), typeof(Animator), typeof(SpriteRenderer));
        big.GetComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        big.tempCol = Make("TempCol");
        big.tempCol.transform.SetParent(big.transform);
        // The boulder holds at x 0; after the hero walks right for a second it has moved past x
        // 0.3, is animating and has its temporary collider on.
        Host.RunSeconds(0.5f);
        Assert.Equal(0f, big.transform.position.x);
        Hold(KeyCode.RightArrow, 1f);
        Assert.True(big.transform.position.x > 0.3f && big.GetComponent<Animator>().enabled && big.tempCol.activeSelf);
        // Within 5 s more it comes to rest at y -6 with that collider off, on layer 8 and tagged
        // Ground.
        Host.RunSeconds(5f);
        Assert.False(big.tempCol.activeSelf);
        Assert.Equal(-6f, big.transform.position.y);
        Assert.True(big.gameObject.layer == 8 && big.CompareTag("Ground"));
    }

    [Fact]
    public void BoulderThrowerThrowsEveryOneToNineSeconds()
    {
        Rigidbody2D prefab = Host.Prefab(Make("Boulder")).AddComponent<Rigidbody2D>();
        prefab.tag = "Enemy";
        BoulderThrow thrower = Put<BoulderThrow>("Thrower", 0f, 5f);
        thrower.creator = true;
        // Both entries are the same prefab, so whichever is picked, every throw is counted the
        // same way.
        thrower.boulder = new[] { prefab, prefab };
        // Each boulder's time is kept from the Step it first appears; none may last 2.01 s or
        // more.
        Dictionary<GameObject, float> thrown = new Dictionary<GameObject, float>();
        List<float> times = new List<float>();
        while (Time.time < 59.9f)
        {
            Host.Step();
            foreach (GameObject b in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                if (thrown.TryAdd(b, Time.time)) times.Add(Time.time);
                Assert.True(Time.time - thrown[b] < 2.01f);
            }
        }
        // The first throw comes between 3 s and 11.05 s and every later gap is between 1 s and
        // 9.05 s; the extra 0.05 allows for Step timing.
        Assert.InRange(times[0], 3f, 11.05f);
        for (int i = 1; i < times.Count; i++) Assert.InRange(times[i] - times[i - 1], 1f, 9.05f);
        // The thrower still exists at about 60 s and is destroyed within 0.2 s after that.
        Assert.True(thrower != null);
        Host.RunSeconds(0.2f);
        Assert.True(thrower == null);
    }

    [Fact]
    public void HorizontalWebsFlyAtTheHeroAndVanish()
    {
        Level();
        Rigidbody2D left = Web(-3f), right = Web(3f);
        Host.RunSeconds(1f);
        // After a second the left web moves right at 5, and the right one has gone from x 3 to
        // about -2, the same 5 per second.
        Assert.Equal(5f, left.velocity.x);
        Assert.InRange(right.transform.position.x, -2f, -1.8f);
        // Both webs are gone about 3 s after the start.
        Host.RunSeconds(2.05f);
        Assert.True(left == null && right == null);
    }

    static Rigidbody2D Web(float x)
    {
        Rigidbody2D rb = Put<Rigidbody2D>("Web", x, 0.5f);
        // Kinematic bodies leave the webs to be moved only by their own code.
        rb.isKinematic = true;
        rb.gameObject.AddComponent<SpiderWeb>().horizontal = true;
        return rb;
    }

    [Fact]
    public void CameraHelpersPlaceAndFollow()
    {
        PlayerManager manager = Level(0f, 3f);
        Camera.main.transform.position = new Vector3(2f, 1f, -10f);
        Transform scaled = Put<ScaleWithCamera>("Frame", 0f, 0f).transform;
        Transform follower = Put<VerticalFollowTarget>("Follower", 7f, 0f).transform;
        Host.RunSeconds(0.3f);
        // 5·16/9 (about 8.89) is the distance from the camera's centre to the screen's left edge,
        // as in the tile check; with the camera at x 2 the frame ends at about x -10.89, y -6.
        Assert.Equal(new Vector3(-2f - 5f * 16f / 9f, -6f, 0f), scaled.position);
        // The manager started at y 3 and has fallen; the follower keeps its own x and z and copies
        // the manager's y.
        Assert.True(manager.transform.position.y < 2.9f);
        Assert.Equal(new Vector3(7f, manager.transform.position.y, 0f), follower.position);
    }

    [Fact]
    public void SurfBoardCarriesRacesBrakesJumpsAndTheCameraFollows()
    {
        GameObject cam = Prefabs.MainCamera();
        SurfCam surfCam = cam.AddComponent<SurfCam>();
        SurfCamTarget camTarget = Put<SurfCamTarget>("CamTarget", -3f, 0f, typeof(Rigidbody2D));
        camTarget.GetComponent<Rigidbody2D>().gravityScale = 0f;
        camTarget.col = Make("LeftCol");
        // A 100-long floor on GroundOnly is the water, and the end trigger sits at x 60.
        Prefabs.Ground(40f, -0.5f, 100f, 1f).layer = LayerMask.NameToLayer("GroundOnly");
        surfCam.refObj = Prefabs.Trigger("Untagged", 60f, 20f, 20f, 1f); // the stage's end
        // The camera follows targetX, which starts behind it at x -3, and may rise to y 1 at most.
        surfCam.targetX = camTarget.gameObject;
        surfCam.yMax = 1f;
        SurfBoard surf = Put<SurfBoard>("SurfBoard", -4f, 0.15f, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(AudioSource));
        surf.gameObject.layer = LayerMask.NameToLayer("Ground");
        surf.GetComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.3f);
        // As a child of the camera 2 units ahead, this point carries the board's furthest allowed
        // x along with the view.
        surf.maxDistanceTarget = Make("MaxDistance", 2f, 0f);
        surf.maxDistanceTarget.transform.SetParent(cam.transform);
        PlayerManager manager = Prefabs.PlayerManager(-4f, 0.8f);
        manager.surfBoard = true;
        surfCam.target = manager.gameObject;
        Transform board = surf.transform;
        Rigidbody2D rb = surf.GetComponent<Rigidbody2D>();

        // After 0.5 s both heroes surf and the board moves at 7, while the camera stays at x 0.
        Host.RunSeconds(0.5f);
        Assert.True(Fred.surfing && Barney.surfing);
        Assert.Equal(0f, cam.transform.position.x); // the target is still behind it
        Assert.Equal(7f, rb.velocity.x);
        // By 4 s the hero rides as a child of the board, which is held within 0.2 of the max
        // distance point.
        Host.RunSeconds(3.5f);
        Assert.Equal(board, Hero.transform.parent);
        Assert.InRange(board.position.x - surf.maxDistanceTarget.transform.position.x, -0.2f, 0.2f);

        DirectionButton.dirLeft = true; // the on-screen left arrow held
        // Holding left stops the board until the screen's left edge reaches it; it then moves at 5
        // with its left edge between -0.1 and 0.2 of the screen's.
        Host.RunSeconds(0.5f);
        Assert.Equal(0f, rb.velocity.x);
        Host.RunSeconds(3f); // until the screen's left edge reaches it
        Assert.Equal(5f, rb.velocity.x);
        Assert.InRange(surf.GetComponent<BoxCollider2D>().bounds.min.x - Camera.main.ScreenToWorldPoint(Vector3.zero).x, -0.1f, 0.2f);
        DirectionButton.dirLeft = false;

        // A shark 1.5 ahead is removed within 0.3 s and throws the board up at over 5; the camera
        // climbs to its yMax of 1, and the jump ends within 1.5 s more.
        GameObject shark = Prefabs.Trigger("Shark", board.position.x + 1.5f, 0.3f);
        Host.RunSeconds(0.3f);
        Assert.True(shark == null && SurfBoard.surfJumping && rb.velocity.y > 5f);
        Host.RunSeconds(0.8f);
        Assert.Equal(1f, cam.transform.position.y);
        Host.RunSeconds(1.5f);
        Assert.False(SurfBoard.surfJumping);

        Hold(KeyCode.Space, 0f);
        // Pressed straight after the first jump while still grounded, a second press adds nothing,
        // so the vertical speed only falls below the first jump's.
        float jump = rb.velocity.y;
        Hold(KeyCode.Space, 0f); // again while the ray still sees the water
        Assert.True(SurfBoard.grounded && jump > 4.5f && rb.velocity.y < jump);
        // After 1.2 s a press jumps again at between 4.5 and 5.5.
        Host.RunSeconds(1.2f);
        Hold(KeyCode.Space, 0f);
        Assert.InRange(rb.velocity.y, 4.5f, 5.5f);

        Host.RunSeconds(2f);
        // The camera stops 5·16/9 short of x 70, so the screen's right edge rests at x 70.
        Assert.Equal(70f - 5f * 16f / 9f, cam.transform.position.x, 3);
        // A deadly object just ahead kills the hero, after which camTarget stops moving and no
        // error has been logged.
        Prefabs.Trigger("DeadlyObject", Hero.transform.position.x + 1f, 1f);
        Host.RunSeconds(0.3f);
        Assert.True(Controller2D.isDead);
        float x = camTarget.transform.position.x;
        Host.RunSeconds(0.5f);
        Assert.Equal(x, camTarget.transform.position.x);
        Assert.Empty(Host.errors);
    }

    // The bird stage: the manager without a hero, the music, the bird with its mouth and rider, and a fixed stick.
    static BirdController Bird()
    {
        Prefabs.MainCamera();
        Prefabs.PlayerManager(0f, 0f).birdStage = true;
        Make("SoundManager");
        BirdController bird = Put<BirdController>("Bird", 0f, 0f, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(Animator));
        bird.tag = "Player";
        // Tagged Player with a trigger collider, the bird is what enemies and the exit meet.
        bird.GetComponent<BoxCollider2D>().isTrigger = true;
        // Mouth is child 0 and Rider child 1; the scrolling test reads the rider with GetChild(1).
        Make("Mouth", 0.5f, 0f).transform.SetParent(bird.transform);
        Make("Rider", 0f, 0.3f, typeof(SpriteRenderer), typeof(BoxCollider2D)).transform.SetParent(bird.transform);
        bird.leftCol = Make("LeftCol");
        bird.rightCol = Make("RightCol");
        bird.fadeScreen = Make("FadeScreen");
        bird.projectile = Host.Prefab(Make("Egg", 0f, 0f, typeof(CircleCollider2D))).AddComponent<Rigidbody2D>();
        // With no gravity the egg flies straight.
        bird.projectile.gravityScale = 0f;
        bird.projectile.tag = "Projectile";
        bird.idle = Prefabs.Sprite("BirdIdle");
        bird.shoot = Prefabs.Sprite("BirdShoot");
        bird.damage = Prefabs.Sprite("BirdDamage");
        bird.joystick = Stick<FixedJoystick>();
        return bird;
    }

    static T Stick<T>() where T : Joystick
    {
        // Stick and base both start at screen (150, 150); the base is 200 across, so a drag of 60
        // reads 0.6, as the floating stick shows, and the handle is a child of the base.
        T stick = Put<T>(typeof(T).Name, 150f, 150f);
        stick.background = Put<RectTransform>("StickBase", 150f, 150f);
        stick.background.sizeDelta = new Vector2(200f, 200f);
        stick.handle = Put<RectTransform>("Handle", 150f, 150f);
        stick.handle.SetParent(stick.background);
        return stick;
    }

    static PointerEventData At(float x, float y) { return new PointerEventData { position = new Vector2(x, y) }; }

    [Fact]
    public void BirdFliesByKeysAndSticksAndShootsOneAtATime()
    {
        BirdController bird = Bird();
        FloatingJoystick floating = Stick<FloatingJoystick>();
        Host.Step();
        Transform t = bird.transform;
        // Half a second of the right arrow takes the bird to about x 1.
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.Equal(1f, t.position.x, 1);

        // Pressing on the fixed stick and dragging far up tilts it fully up, which takes the bird
        // to about y 1 in 0.5 s.
        bird.joystick.OnPointerDown(At(150f, 190f));
        bird.joystick.OnDrag(At(150f, 400f));
        Host.RunSeconds(0.5f);
        Assert.Equal(1f, t.position.y, 1);
        bird.joystick.OnPointerUp(At(150f, 400f));

        bird.joystick = floating; // a scene with the floating stick
        // The floating stick takes the press at (900, 500) as its centre, so a drag 60 to the left
        // reads -0.6 and brings the bird back to about x 0 in 0.5 s.
        floating.OnPointerDown(At(900f, 500f));
        floating.OnDrag(At(840f, 500f));
        Assert.Equal(-0.6f, floating.Horizontal, 3);
        Host.RunSeconds(0.5f);
        Assert.Equal(0f, t.position.x, 1);
        floating.OnPointerUp(At(840f, 500f));
        // Letting go hides the floating stick's base.
        Assert.False(floating.background.gameObject.activeSelf);

        // Two presses in a row leave one egg with the BirdShoot sprite showing; that egg is gone
        // by 1.5 s.
        Hold(KeyCode.Z, 0f);
        Hold(KeyCode.Z, 0f);
        Assert.Single(GameObject.FindGameObjectsWithTag("Projectile"));
        Assert.Equal("BirdShoot", bird.GetComponent<SpriteRenderer>().sprite.name);
        Host.RunSeconds(1.5f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Projectile"));
    }

    [Fact]
    public void BirdLosesHeartsThenDiesAndReloads()
    {
        Host.RegisterScene("Bird", () => Bird());
        Host.LoadScene("Bird");
        // The save is changed after the load but before the first Step, so the stage starts with
        // one life.
        SaveManager save = GameObject.Find("PlayerManager").GetComponent<SaveManager>();
        save.lifeCount = 1;
        SaveData.SaveGame(save);
        Host.Step();
        BirdController bird = GameObject.Find("Bird").GetComponent<BirdController>();
        SpriteRenderer rend = bird.GetComponent<SpriteRenderer>();
        PlayerManager.heartCount = 2;
        // An enemy just below the bird hits it in one Step and is then removed so it cannot hit
        // again.
        GameObject enemy = Prefabs.Trigger("Enemy", 0f, -0.8f);
        Host.Step();
        Object.Destroy(enemy);
        Assert.Equal(1, PlayerManager.heartCount);
        Assert.Equal("BirdDamage", rend.sprite.name);
        // The damage sprite and the disabled collider last under 0.5 s; the sprite then blinks off
        // within 0.1 s, and 1.2 s later it shows again with the collider on.
        Assert.False(bird.GetComponent<BoxCollider2D>().enabled);
        Host.RunSeconds(0.5f);
        Assert.Equal("BirdIdle", rend.sprite.name);
        Assert.True(Host.RunUntil(() => !rend.enabled, 0.1f));
        Host.RunSeconds(1.2f);
        Assert.True(rend.enabled && bird.GetComponent<BoxCollider2D>().enabled);

        // With one heart left this hit kills: lives drop to 0, the bird falls below y -4, the fade
        // follows, and the bird scene loads again.
        Prefabs.Trigger("Enemy", 0f, -0.8f);
        Host.RunSeconds(1.4f);
        Assert.Equal(0, SaveData.LoadGame().lifeCount);
        Assert.True(bird.transform.position.y < -4f && !bird.fadeScreen.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.True(bird.fadeScreen.activeSelf);
        Host.RunSeconds(1f);
        Assert.Equal(new[] { "Bird", "Bird" }, Host.loadedScenes);
    }

    [Fact]
    public void ScrollingBgScrollsSpawnsAndFinishes()
    {
        BirdController bird = Bird();
        GameObject weapon = Make("Club");
        // finish stays false while an object tagged Weapon exists and turns true within three
        // Steps of its removal.
        weapon.tag = "Weapon";
        ScrollingBg tile = Tile();
        // The tile's next background is a copy of a second tile.
        tile.background = Host.Prefab(Tile().gameObject);
        Host.RunSeconds(1f);
        // After 1 s the tile has moved to x -5, 5 per second, and it is destroyed within 1.7 s
        // more.
        Assert.Equal(-5f, tile.transform.position.x, 1);
        Assert.True(Host.RunUntil(() => tile == null, 1.7f));
        Transform next = GameObject.Find("Background").transform;
        // The tile left at the screen's left edge less its width; the next one comes right after it.
        Assert.Equal(new Vector3(-5f * 16f / 9f, 0f, 0f), next.position);
        // Two Steps after the SoundManager is removed, the background holds still for 0.5 s.
        Object.Destroy(GameObject.Find("SoundManager"));
        Host.Step(2);
        float x = next.position.x;
        Host.RunSeconds(0.5f);
        Assert.Equal(x, next.position.x);
        Assert.False(ScrollingBg.finish);
        Object.Destroy(weapon);
        Host.Step(3);
        Assert.True(ScrollingBg.finish);
        // On finish the bird flies right at 5 and the rider's collider (child 1) is off; an exit 2
        // ahead clears the level within a second and disables the bird.
        Assert.Equal(new Vector2(5f, 0f), bird.GetComponent<Rigidbody2D>().velocity);
        Assert.False(bird.transform.GetChild(1).GetComponent<BoxCollider2D>().enabled);
        Exit exit = Prefabs.Trigger("Exit", bird.transform.position.x + 2f, bird.transform.position.y).AddComponent<Exit>();
        exit.screenFade = bird.fadeScreen;
        Assert.True(Host.RunUntil(() => Exit.levelCleared, 1f));
        Assert.False(bird.enabled);
    }

    // A background tile 4 by 10 whose sprite's pivot is its bottom-left corner.
    static ScrollingBg Tile()
    {
        ScrollingBg tile = Put<ScrollingBg>("Tile", 0f, 0f, typeof(BoxCollider2D));
        tile.GetComponent<BoxCollider2D>().size = new Vector2(4f, 10f);
        // An offset of half the size puts the box from the tile's position to 4 right and 10 up,
        // matching a bottom-left pivot.
        tile.GetComponent<BoxCollider2D>().offset = new Vector2(2f, 5f);
        return tile;
    }
}
