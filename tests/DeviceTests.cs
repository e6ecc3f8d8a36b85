// The devices of the levels: the bonus room, the detonators and their stone wheels, the
// water stream, lava and bird platforms.
using Cinemachine;
using UnityEngine;
using Xunit;

public class DeviceTests : GameTest
{
    static GameObject Box(string name, float x, float y, float w, float h, bool trigger = false, Transform parent = null)
    {
        GameObject go = Make(name, x, y, typeof(BoxCollider2D));
        go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.GetComponent<BoxCollider2D>().isTrigger = trigger;
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    // A detonator: a trigger for the club, with its sprite and its script holding the two sprites.
    static T Switch<T>(float x, float y) where T : MonoBehaviour
    {
        GameObject go = Box("Detonator", x, y, 0.5f, 0.5f, true);
        go.AddComponent<SpriteRenderer>();
        T d = go.AddComponent<T>();
        Prefabs.Set(d, "idle", Prefabs.Sprite("Idle"));
        Prefabs.Set(d, "detonated", Prefabs.Sprite("Detonated"));
        return d;
    }

    static string Shown(Component c) { return c.GetComponent<SpriteRenderer>().sprite.name; }

    static Vector3 HeroAt { get { return Hero.transform.position; } }

    // A stone wheel on the Ground layer, with the "Wheel" trigger on its top as child 0.
    static T Wheel<T>(float x, float y, Transform parent = null) where T : StoneWheel
    {
        GameObject wheel = Box("Wheel", x, y, 1f, 1f, false, parent);
        wheel.layer = LayerMask.NameToLayer("Ground");
        wheel.AddComponent<Animator>();
        Box("WheelTop", x, y + 0.55f, 1f, 0.1f, true, wheel.transform).tag = "Wheel";
        return wheel.AddComponent<T>();
    }

    [Fact]
    public void ClubHitRollsTheWheelThatCarriesTheHeroPastItsEdge()
    {
        Level(-3f, 3.6f);
        StoneWheel wheel = Wheel<StoneWheel>(-3f, 2.5f);
        wheel.passengerMask = LayerMask.GetMask("Player");
        Box("wheelDir", -3f, 1.95f, 0.1f, 0.1f, true, wheel.transform);
        GameObject holder = Box("Holder", -3f, 1.5f, 0.5f, 1f);
        holder.AddComponent<Rigidbody2D>().isKinematic = true;
        Detonator1 d = Switch<Detonator1>(-2.2f, 3.45f);
        d.wheel = wheel.gameObject; d.holder = holder;
        Make("Level", -2f, 0.3f).transform.SetParent(d.transform);
        Make("Launch", 1f, 0.3f).transform.SetParent(d.transform);
        Host.RunSeconds(0.5f);

        Prefabs.Swing(Hero);
        Assert.Equal("Detonated", Shown(d));
        Assert.False(holder.GetComponent<Rigidbody2D>().isKinematic);
        Host.RunSeconds(0.7f);
        Assert.Equal(new Vector3(-3f, 2.5f), At(wheel));

        // Down at 45 degrees to the first marker, then level at 3, the hero on top pinned at 5.
        Host.RunSeconds(0.5f);
        float x = At(wheel).x;
        Host.RunSeconds(0.1f);
        Assert.Equal(1.5f, At(wheel).y, 2);
        Assert.Equal(0.3f, At(wheel).x - x, 2);
        Assert.Equal(At(wheel).y + 0.95f, HeroAt.y, 2);
        Assert.Equal(5f, Fred.velocity.x);
        // A second hit on the spent detonator leaves the wheel's course as the markers set it.
        Object.Destroy(Prefabs.Trigger("Hit", -2.2f, 3.45f, 0.5f, 0.5f), 0.1f);

        // He runs off its front edge and falls; the second marker throws the wheel up, then down.
        Assert.True(Host.RunUntil(() => !wheel.GetComponent<BoxCollider2D>().enabled, 3f));
        Assert.False(Fred.onWheel);
        Host.RunSeconds(0.3f);
        Assert.True(HeroAt.y < At(wheel).y);
        Assert.True(Host.RunUntil(() => At(wheel).y > 6f, 3f));
        Assert.True(Host.RunUntil(() => At(wheel).y < 1.5f, 3f));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ClubHitDropsTheWheelRollsItAndResetsItWhenItFalls()
    {
        Level(-2f, 0.5f);
        Detonator4 d = Switch<Detonator4>(-1.4f, 0.45f);
        StoneWheel2 wheel = Wheel<StoneWheel2>(0f, 3f, d.transform);
        d.theWheel = wheel.gameObject;
        Host.RunSeconds(0.5f);
        Assert.Equal(3f, At(wheel).y);

        Prefabs.Swing(Hero);
        Assert.Equal("Detonated", Shown(d));
        Assert.True(Host.RunUntil(() => wheel.grounded, 1f));
        Assert.Equal(0.5f, At(wheel).y, 3);
        Host.RunSeconds(0.45f);
        Assert.Equal(0f, At(wheel).x);
        Host.RunSeconds(0.1f);
        Assert.True(At(wheel).x > 0f);

        // Off the ground's end it drops again; below -8 the device is back as it started.
        Assert.True(Host.RunUntil(() => At(wheel).y > 2f, 6f));
        Host.RunSeconds(0.5f);
        Assert.InRange(At(wheel).y, 2.9f, 3f);
        Assert.Equal("Idle", Shown(d));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AfterTheRideTheWheelRollsOffTheFloorsEndAndResets()
    {
        // The device on a ledge (top 1) beside the wheel, over the floor (top 0) that ends at x 5.
        Level(-1.2f, 1.5f);
        Prefabs.Ground(-3.25f, 0.5f, 5.5f, 1f);
        Detonator4 d = Switch<Detonator4>(-1f, 1.45f);
        StoneWheel2 wheel = Wheel<StoneWheel2>(0f, 4f, d.transform);
        d.theWheel = wheel.gameObject;
        Host.RunSeconds(0.5f);

        // Fred steps onto the landed wheel and rides it until he is past its front: the ride ends.
        Prefabs.Swing(Hero);
        Assert.True(Host.RunUntil(() => wheel.grounded, 1f));
        Hold(KeyCode.RightArrow, 0.3f);
        Assert.True(Fred.onWheel);
        Assert.True(Host.RunUntil(() => !wheel.GetComponent<BoxCollider2D>().enabled, 3f));

        // It rolls on until both corners are past the floor's end, drops and, below -8, is back.
        Assert.True(Host.RunUntil(() => !wheel.grounded, 3f));
        Assert.InRange(At(wheel).x, 5.4f, 5.6f);
        Assert.True(Host.RunUntil(() => Shown(d) == "Idle", 3f));
        Assert.Equal(0f, At(wheel).x);
        Assert.InRange(At(wheel).y, 3.9f, 4f);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ClubHitsSpawnOnePlatformAndPushTheDino()
    {
        Level(-2f, 0.5f);
        Detonator2 d2 = Switch<Detonator2>(-1.4f, 0.45f);
        Make("PlatformPos", 2f, 1f).transform.SetParent(d2.transform);
        d2.platform = Host.Prefab(Prefabs.Ground(0f, 0f, 1f, 0.2f));
        Detonator3 d3 = Switch<Detonator3>(-2.6f, 0.45f);
        d3.dino = Box("Dino", -3f, 0.5f, 1f, 1f);
        d3.target = Make("Target", -7f, 0.5f);
        d3.finalTarget = Make("FinalTarget", -7f, 1.5f);
        Host.RunSeconds(0.5f);

        Prefabs.Swing(Hero);
        Prefabs.Swing(Hero);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Ground").Length);
        Assert.Equal(new Vector3(2f, 1f), At(GameObject.Find("Ground(Clone)").transform));
        Assert.Equal("Detonated", Shown(d2));

        // Turned to the left switch: 0.2 s after its hit the dino moves at 7.
        Hold(KeyCode.LeftArrow, 0.05f);
        Prefabs.Swing(Hero);
        Assert.Equal("Detonated", Shown(d3));
        Assert.Equal(-3f, d3.dino.transform.position.x);
        Host.RunSeconds(0.1f);
        float x = d3.dino.transform.position.x;
        Host.RunSeconds(0.1f);
        Assert.Equal(-0.7f, d3.dino.transform.position.x - x, 2);

        // The scene's ride takes the hero along on the dino; at the final target he has control
        // back, and swapping stays locked.
        Hero.transform.SetParent(d3.dino.transform);
        Hero.transform.localPosition = new Vector3(0f, 1f);
        Hero.GetComponent<Fred>().enabled = false;
        Hero.GetComponent<Animator>().enabled = false;
        Assert.True(Host.RunUntil(() => Hero.GetComponent<Fred>().enabled, 1f));
        Hold(KeyCode.Q, 0.05f);
        Assert.Equal("Fred", Hero.name);
        Assert.Empty(Host.errors);
    }

    // A bonus room (stage 1): the entry ray at y 3 over x 1.5..2.5, in the room the exit ray at y
    // 0.45 from x 22.5 and stars falling on the spawn point; and the level's SoundManager.
    static BonusStage BonusRoom()
    {
        Make("SoundManager", 0f, 0f, typeof(AudioSource)).tag = "SoundManager";
        Prefabs.Ground(20f, -0.5f, 6f, 1f);
        BonusStage room = Make("BonusStageManager", 0f, 3f, typeof(AudioSource), typeof(BonusStage)).GetComponent<BonusStage>();
        room.stageNo = 1;
        room.enterX = 1.5f; room.enterDistance = 1f;
        room.exitX = 22.5f; room.exitY = -2.55f; room.exitDistance = 1f;
        room.screenFade = Make("ScreenFade");
        room.screenFade.SetActive(false);
        room.star = Host.Prefab(Prefabs.Trigger("Star", 0f, 0f, 0.3f, 0.3f));
        room.starPos = new[] { Make("StarPos", 20f, 0.5f) };
        Make("Spawn", 20f, 0.5f).transform.SetParent(room.transform);
        Make("CameraPoint", 20f, 2f).transform.SetParent(room.transform);
        Make("Return", -3f, 0.5f).transform.SetParent(room.transform);
        return room;
    }

    static GameObject Lift()
    {
        GameObject lift = Prefabs.Ground(2f, 0.1f, 1f, 0.2f);
        lift.AddComponent<BonusStagePlatform>().passengerMask = LayerMask.GetMask("Player");
        return lift;
    }

    [Fact]
    public void LiftTakesTheHeroIntoTheBonusRoomOnceForThirtyFiveSeconds()
    {
        BonusStage room = BonusRoom();
        GameObject lift = Lift();
        Level(2f, 0.9f);
        AudioSource music = GameObject.Find("SoundManager").GetComponent<AudioSource>(), own = room.GetComponent<AudioSource>();
        Host.RunSeconds(0.5f);
        float y = At(lift.transform).y;
        Host.RunSeconds(0.2f);
        Assert.Equal(y + 0.3f, At(lift.transform).y, 2);
        Assert.Equal(At(lift.transform).y + 0.55f, HeroAt.y, 2);

        Assert.True(Host.RunUntil(() => room.screenFade.activeSelf, 2f));
        float entered = Time.time;
        Assert.Equal(1, SaveData.LoadGame().bonusStageNo);
        Assert.True(Host.RunUntil(() => lift == null, 1f));
        Assert.InRange(HeroAt.y, 3.55f, 3.6f);
        Host.RunSeconds(0.4f);
        Assert.Equal(new Vector3(20f, 0.5f), HeroAt);
        Assert.Equal(new Vector3(20f, 2f, -10f), At(Camera.main));
        Assert.False(Camera.main.GetComponent<CinemachineBrain>().enabled);
        Host.RunSeconds(0.6f);
        Assert.False(music.enabled || room.screenFade.activeSelf);
        Assert.True(own.enabled);

        // Stars rain on the hero, who takes them; after 35 s he is back with the level's music.
        Assert.True(Host.RunUntil(() => HeroAt.x < 0f, 40f));
        Assert.InRange(Time.time - entered, 37.4f, 37.6f);
        Assert.True(Camera.main.GetComponent<CinemachineBrain>().enabled);
        Host.RunSeconds(0.4f);
        Assert.Equal(new Vector3(HeroAt.x, HeroAt.y, -10f), At(Camera.main));
        Assert.True(music.enabled);
        Assert.False(own.enabled || room.screenFade.activeSelf);
        Assert.InRange(Controller2D.starCount, 108, 110); // one every 0.3 s and a frame

        // Done once: the entry ray does nothing, and a lift at the next start is gone.
        Hero.transform.position = new Vector3(2f, 3f);
        Host.RunSeconds(1.5f);
        Assert.False(room.screenFade.activeSelf);
        lift = Lift();
        Host.Step();
        Assert.True(lift == null);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void BonusRoomExitRayBringsTheHeroBack()
    {
        BonusStage room = BonusRoom();
        Level(2f, 3.5f);
        Assert.True(Host.RunUntil(() => HeroAt.x > 10f, 2f));
        Host.RunSeconds(0.4f);
        Input.PressKey(KeyCode.RightArrow);
        Assert.True(Host.RunUntil(() => HeroAt.x < 0f, 4f));
        Assert.True(Camera.main.GetComponent<CinemachineBrain>().enabled);
        Host.RunSeconds(0.4f);
        Assert.True(GameObject.Find("SoundManager").GetComponent<AudioSource>().enabled);
        Assert.False(room.GetComponent<AudioSource>().enabled);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void WaterStreamCarriesTheHeroAndItsTriggerBouncesBothHeroes()
    {
        // The level holds the stream from its start, on a fresh run: it locks Fred in his first frame.
        WaterStream stream = Box("WaterStream", 2f, 0.5f, 1f, 1f, true).AddComponent<WaterStream>();
        BoxCollider2D bounce = stream.GetComponent<BoxCollider2D>();
        stream.fallSprite = Prefabs.Sprite("FredFall");
        stream.target = new Transform[10];
        for (int i = 0; i < 10; i++) stream.target[i] = Make("Waypoint", i - 6f, 3f).transform;
        stream.water = Prefabs.Trigger("Water", 5f, 1f);
        stream.ground = Prefabs.Ground(5f, 6f, 1f, 0.2f);
        Level(0f, 4f);
        Assert.False(Hero.GetComponent<Fred>().enabled || Hero.GetComponent<Animator>().enabled);
        Assert.Equal("FredFall", Shown(Hero.transform));
        Assert.True(Host.RunUntil(() => Hero.GetComponent<Fred>().enabled, 4f));
        Assert.Equal(stream.target[8].position.x, HeroAt.x, 3);
        Assert.True(Fred.velocity.y > 1.9f * Fred.maxJumpVelocity && Fred.maxJumpVelocity > 0f);
        Host.RunSeconds(0.95f);
        Assert.False(stream.water.activeSelf || stream.ground.activeSelf || bounce.enabled);
        Host.RunSeconds(0.1f);
        Assert.True(stream.water.activeSelf && stream.ground.activeSelf && bounce.enabled);

        // Falling into the trigger sends Fred, then Barney, back up.
        Assert.True(Host.RunUntil(() => Fred.velocity.y < 0f, 2f));
        Assert.True(Host.RunUntil(() => Fred.velocity.y > 0f, 3f));
        Assert.InRange(HeroAt.y, 1f, 1.6f);
        Hold(KeyCode.Q, 0.05f);
        Assert.Equal("Barney", Hero.name);
        Assert.True(Host.RunUntil(() => Barney.velocity.y < 0f, 2f));
        Assert.True(Host.RunUntil(() => Barney.velocity.y > 0f, 3f));
        Assert.InRange(HeroAt.y, 1f, 1.6f);
        Assert.Empty(Host.errors);
    }

    // A lava wheel below the ground at (x, -2), looking up at x 1, running up 1 then right 1.
    static GameObject LavaWheel(float x, bool destroyable)
    {
        GameObject go = Box("LavaWheel", x, -2f, 1f, 1f, true);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        LavaWheel wheel = go.AddComponent<LavaWheel>();
        wheel.destroyable = destroyable;
        wheel.speed = 2f;
        wheel.rayOffset = 1f - x;
        wheel.target = new[] { Make("Target", x, -1f).transform, Make("Target", x + 1f, -1f).transform };
        return go;
    }

    [Fact]
    public void LavaRisesAndLavaWheelsRunOnceWhenTheHeroPassesOver()
    {
        Level(0f, 0.5f);
        GameObject lava = Make("LavaRise", 2f, -3f);
        lava.AddComponent<LavaRise>().upPos = Make("UpPos", 2f, -2f);
        GameObject gone = LavaWheel(3f, true), back = LavaWheel(-3f, false);
        Host.RunSeconds(0.5f);
        Assert.Equal(-3f, At(lava.transform).y);

        // The rays of all three stand at x 1.
        Input.PressKey(KeyCode.RightArrow);
        Assert.True(Host.RunUntil(() => At(gone.transform).y > -2f, 1f));
        Input.ReleaseKey(KeyCode.RightArrow);
        Assert.InRange(HeroAt.x, 0.8f, 0.9f);
        Assert.Equal("DeadlyObject", back.tag);
        Assert.Equal(12, back.layer);
        Host.RunSeconds(0.5f);
        Assert.Equal(-2.4f, At(lava.transform).y, 1);

        Host.RunSeconds(1f);
        Assert.Equal(-2f, At(lava.transform).y);
        Assert.True(gone == null);
        Assert.Equal("Ground", back.tag);
        Assert.Equal(8, back.layer);
        Host.RunSeconds(1f);
        Assert.True(new Vector3(-2f, -1f) == At(back.transform));
        Assert.Empty(Host.errors);
    }

    static BirdPlatform Bird(float x, float y)
    {
        GameObject go = Prefabs.Ground(x, y, 1f, 0.2f);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        return go.AddComponent<BirdPlatform>();
    }

    [Fact]
    public void BirdsPatrolOrLiftTheHeroStandingOrHanging()
    {
        Level(0f, 2.2f);
        BirdPlatform lift = Bird(0f, 1.5f), patrol = Bird(-3f, 4f);
        lift.vertical = true;
        patrol.leftPosX = 1f; patrol.rightPosX = 1f;
        Host.RunSeconds(0.5f);
        Assert.Equal(lift.transform, Hero.transform.parent);
        float y = At(lift).y;
        Host.RunSeconds(0.5f);
        Assert.Equal(y + 0.5f, At(lift).y, 2);
        Assert.Equal(At(lift).y + 0.55f, HeroAt.y, 2);

        // Walked off, the hero is let go and the bird sinks back at 3.
        Hold(KeyCode.LeftArrow, 0.5f);
        Assert.Null(Hero.transform.parent);
        Host.RunSeconds(0.7f);
        Assert.Equal(1.5f, At(lift).y);

        // Fred jumps beside it holding the jump key, hangs from it and is lifted.
        Hero.transform.position = new Vector3(-0.72f, 0.45f);
        Host.Step();
        Input.PressKey(KeyCode.Space);
        Assert.True(Host.RunUntil(() => Fred.hanging, 1f));
        Host.RunSeconds(0.5f);
        Assert.Equal(lift.transform, Hero.transform.parent);
        Assert.InRange(At(lift).y, 1.9f, 2f);
        Input.ReleaseKey(KeyCode.Space);
        Host.RunSeconds(1f);
        Assert.Null(Hero.transform.parent);
        Assert.Equal(1.5f, At(lift).y);

        Assert.True(Host.RunUntil(() => !patrol.GetComponent<SpriteRenderer>().flipX, 3f));
        Assert.Equal(-2f, At(patrol).x, 4);
        Assert.True(Host.RunUntil(() => patrol.GetComponent<SpriteRenderer>().flipX, 3f));
        Assert.Equal(-4f, At(patrol).x, 4);

        // Fred grabs its right side as it turns back at -2 and is carried away with it.
        Assert.True(Host.RunUntil(() => !patrol.GetComponent<SpriteRenderer>().flipX, 3f));
        Hero.transform.position = new Vector3(-1.29f, 3.78f);
        Input.PressKey(KeyCode.Space);
        Host.Step();
        Assert.True(Fred.hanging);
        float gap = HeroAt.x - At(patrol).x;
        Host.RunSeconds(0.5f);
        Assert.Equal(patrol.transform, Hero.transform.parent);
        Assert.Equal(gap, HeroAt.x - At(patrol).x, 4);
        Assert.Empty(Host.errors);
    }
}
