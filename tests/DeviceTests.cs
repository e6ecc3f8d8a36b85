// J15-J20: the level devices the hero meets: the bonus room, detonators and their stone wheels, the
// water stream, lava and bird platforms.
using Cinemachine;
using UnityEngine;
using Xunit;

public class DeviceTests : GameTest
{
    // A box collider named name at (x, y), under parent if one is given.
    static GameObject Box(string name, float x, float y, float w, float h, bool trigger = false, Transform parent = null)
    {
        GameObject go = Make(name, x, y, typeof(BoxCollider2D));
        go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.GetComponent<BoxCollider2D>().isTrigger = trigger;
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    // A detonator switch: a trigger with a sprite, for the hero's club.
    static GameObject Switch(float x, float y)
    {
        GameObject go = Box("Detonator", x, y, 0.5f, 0.5f, true);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    // Fred's club swing as his animator plays it: Z, the FredHit state (hit box on), then the
    // FredHit_2 frame that ends the swing.
    static void Swing()
    {
        Animator anim = Hero.GetComponent<Animator>();
        Input.PressKey(KeyCode.Z);
        Host.Step();
        Input.ReleaseKey(KeyCode.Z);
        anim.Play("FredHit");
        Host.Step(2);
        anim.Play("FredIdle");
        Hero.GetComponent<SpriteRenderer>().sprite = Prefabs.Sprite("FredHit_2");
        Host.Step();
        Hero.GetComponent<SpriteRenderer>().sprite = Prefabs.Sprite("FredIdle");
        Host.Step(8);
    }

    static Vector3 At(GameObject go) { return go.transform.position; }

    [Fact]
    public void ClubHitRollsTheWheelThatCarriesTheHeroPastItsEdge()
    {
        Level(-3f, 3.6f);
        GameObject wheel = Box("Wheel", -3f, 2.5f, 1f, 1f);
        wheel.layer = LayerMask.NameToLayer("Ground");
        wheel.AddComponent<Animator>();
        StoneWheel stone = wheel.AddComponent<StoneWheel>();
        stone.passengerMask = LayerMask.GetMask("Player");
        Box("WheelTop", -3f, 3.05f, 1f, 0.1f, true, wheel.transform).tag = "Wheel";
        Box("wheelDir", -3f, 1.95f, 0.1f, 0.1f, true, wheel.transform);
        GameObject holder = Box("Holder", -3f, 1.5f, 0.5f, 1f);
        holder.AddComponent<Rigidbody2D>().isKinematic = true;
        GameObject det = Switch(-2.2f, 3.45f);
        Make("Level", -2f, 0.3f).transform.SetParent(det.transform);
        Make("Launch", 1f, 0.3f).transform.SetParent(det.transform);
        Detonator1 d = det.AddComponent<Detonator1>();
        d.wheel = wheel; d.holder = holder; d.idle = Prefabs.Sprite("Idle"); d.detonated = Prefabs.Sprite("Detonated");
        Host.RunSeconds(0.5f);
        Assert.True(Fred.onWheel);

        Swing();
        Assert.Equal("Detonated", det.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(holder.GetComponent<Rigidbody2D>().isKinematic);
        Host.RunSeconds(0.7f);
        Assert.Equal(new Vector3(-3f, 2.5f), At(wheel));
        Assert.False(wheel.GetComponent<Animator>().enabled);
        Host.RunSeconds(0.2f);
        Assert.True(wheel.GetComponent<Animator>().enabled);
        Assert.True(At(holder).y < 1f);

        // Down at 45 degrees until the first marker, then level at 3 with the hero on top at speed 5.
        Host.RunSeconds(0.3f);
        float x = At(wheel).x;
        Host.RunSeconds(0.1f);
        Assert.Equal(1.5f, At(wheel).y, 2);
        Assert.Equal(0.3f, At(wheel).x - x, 2);
        Assert.Equal(At(wheel).y + 0.95f, At(Hero).y, 2);
        Assert.Equal(5f, Fred.velocity.x);
        Assert.Equal(0.1f, Fred.moveSpeed);

        // The hero runs off the front edge: the wheel lets him go and carries nobody.
        Assert.True(Host.RunUntil(() => !wheel.GetComponent<BoxCollider2D>().enabled, 3f));
        Assert.False(Fred.onWheel);
        Assert.Equal(0, (int)stone.passengerMask);
        Host.RunSeconds(0.3f);
        Assert.True(At(Hero).y < At(wheel).y);

        // The second marker throws the wheel up at 5, and its rise slows until it falls.
        Assert.True(Host.RunUntil(() => At(wheel).y > 6f, 3f));
        Assert.True(Host.RunUntil(() => At(wheel).y < 1.5f, 3f));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ClubHitDropsTheWheelRollsItAndResetsItWhenItFalls()
    {
        Level(-2f, 0.5f);
        GameObject det = Switch(-1.4f, 0.45f);
        GameObject wheel = Box("Wheel", 0f, 3f, 1f, 1f, false, det.transform);
        wheel.layer = LayerMask.NameToLayer("Ground");
        wheel.AddComponent<Animator>();
        StoneWheel2 stone = wheel.AddComponent<StoneWheel2>();
        Box("WheelTop", 0f, 3.55f, 1f, 0.1f, true, wheel.transform).tag = "Wheel";
        Detonator4 d = det.AddComponent<Detonator4>();
        d.theWheel = wheel; d.idle = Prefabs.Sprite("Idle"); d.detonated = Prefabs.Sprite("Detonated");
        Host.RunSeconds(0.5f);
        Assert.Equal(new Vector3(0f, 3f), At(wheel));

        Swing();
        Assert.Equal("Detonated", det.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Host.RunUntil(() => stone.grounded, 1f));
        Assert.Equal(0.5f, At(wheel).y, 3);
        Host.RunSeconds(0.45f);
        Assert.Equal(0f, At(wheel).x);
        Host.RunSeconds(0.1f);
        Assert.True(At(wheel).x > 0f);
        Assert.True(wheel.GetComponent<Animator>().enabled);

        // Off the ground's end it drops again; below -8 the device is back as it started.
        Assert.True(Host.RunUntil(() => At(wheel).y < 0f, 3f));
        Assert.InRange(At(wheel).x, 5.4f, 5.6f);
        Assert.True(Host.RunUntil(() => At(wheel).y > 2f, 3f));
        Host.RunSeconds(0.5f);
        Assert.Equal(0f, At(wheel).x);
        Assert.InRange(At(wheel).y, 2.9f, 3f);
        Assert.Equal("Idle", det.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(wheel.GetComponent<Animator>().enabled);
        Assert.Equal(LayerMask.GetMask("Player"), (int)stone.passengerMask);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ClubHitsSpawnOnePlatformAndPushTheDino()
    {
        Level(-2f, 0.5f);
        GameObject det2 = Switch(-1.4f, 0.45f);
        Make("PlatformPos", 2f, 1f).transform.SetParent(det2.transform);
        Detonator2 d2 = det2.AddComponent<Detonator2>();
        d2.platform = Host.Prefab(Prefabs.Ground(0f, 0f, 1f, 0.2f));
        d2.idle = Prefabs.Sprite("Idle"); d2.detonated = Prefabs.Sprite("Detonated");
        GameObject dino = Box("Dino", -3f, 0.5f, 1f, 1f);
        GameObject det3 = Switch(-2.6f, 0.45f);
        Detonator3 d3 = det3.AddComponent<Detonator3>();
        d3.dino = dino; d3.target = Make("Target", -7f, 0.5f); d3.finalTarget = Make("FinalTarget", -7f, 1.5f);
        d3.idle = Prefabs.Sprite("Idle"); d3.detonated = Prefabs.Sprite("Detonated");
        Host.RunSeconds(0.5f);

        Swing();
        Swing();
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Ground").Length);
        Assert.Equal(new Vector3(2f, 1f), At(GameObject.Find("Ground(Clone)")));
        Assert.Equal("Detonated", det2.GetComponent<SpriteRenderer>().sprite.name);

        // Turned round to the left switch; from its hit on the heroes cannot be swapped.
        Hold(KeyCode.LeftArrow, 0.05f);
        Swing();
        Assert.Equal("Detonated", det3.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(new Vector3(-3f, 0.5f), At(dino));
        Host.RunSeconds(0.1f);
        float x = At(dino).x;
        Host.RunSeconds(0.1f);
        Assert.Equal(-0.7f, At(dino).x - x, 2);
        Hold(KeyCode.Q, 0.05f);
        Assert.Equal("Fred", Hero.name);
    }
}
