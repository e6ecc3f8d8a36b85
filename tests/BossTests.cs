// The bosses and the cutscenes around them, with Fred spawned by PlayerManager.
using System;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Each test builds one boss stage by hand with Arena and Boss&lt;T&gt;, then moves time forward
/// through Host and reads the boss's fields, transforms and spawned objects to follow its phases. A
/// boss counts as dead once its localScale.y turns to -1. Each test ends by checking that
/// Host.errors is empty.
/// </summary>
public class BossTests : GameTest
{
    // A boss stage with a seeded random: the level with Fred at x -3, a camera that can shake, walls at x
    // -4.5 and 4.5.
    static void Arena(int seed = 1)
    {
        // Seeding comes first so the boss scripts' random picks repeat on every run; with seed 0,
        // Boss3's first two rocks always fall at x 0.5 and -1.5.
        Random.InitState(seed);
        Level(-3f);
        // The main camera gets an Animator so that shakes can be read: the Boss3 test checks that
        // it is enabled, and the Boss9 test checks its triggers.
        Camera.main.gameObject.AddComponent<Animator>();
        Prefabs.Ground(-4.5f, 2f, 1f, 4f);
        Prefabs.Ground(4.5f, 2f, 1f, 4f);
    }

    // A boss as its scene holds it: sprite, animator, a kinematic body, a 1x1 trigger box, the named
    // children, and its references filled.
    static T Boss<T>(float x, float y, params string[] children) where T : MonoBehaviour
    {
        // The object and its sprite both take the script type's name, and the body starts
        // kinematic so it stays in place until Body makes it fall.
        GameObject go = Make(typeof(T).Name, x, y, typeof(SpriteRenderer), typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D));
        go.GetComponent<SpriteRenderer>().sprite = Prefabs.Sprite(typeof(T).Name);
        go.GetComponent<Rigidbody2D>().isKinematic = true;
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        // Children keep the order they are given in, so GetChild(0) is the first name; Body puts
        // its solid box on GetChild(1), so any boss passed to Body needs at least two names.
        foreach (string c in children) Make(c, x, y).transform.SetParent(go.transform);
        // Fill runs after AddComponent, so values the script sets for itself are kept and only
        // empty references get new objects.
        return Fill(go.AddComponent<T>());
    }

    // Each reference left empty gets an object, a source, a clip, a sprite, a text or a body of its name.
    static T Fill<T>(T script)
    {
        // The fields are taken from typeof(T), not from the runtime type. Private fields declared
        // on a base class are not returned by GetFields, so those stay empty.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Type t = f.FieldType;
            // A value-type field boxes to a non-null object, so bools, floats and structs are
            // always skipped. A non-public field without SerializeField is skipped as well, so
            // only references a scene could fill are set.
            if (f.GetValue(script) != null || !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
            if (t == typeof(GameObject)) f.SetValue(script, Make(f.Name, 0f, 0f, typeof(SpriteRenderer)));
            else if (t == typeof(AudioClip)) f.SetValue(script, Prefabs.Clip(f.Name));
            else if (t == typeof(Sprite)) f.SetValue(script, Prefabs.Sprite(f.Name));
            else if (t == typeof(Text)) f.SetValue(script, Make(f.Name).AddComponent<Text>());
            else if (t == typeof(Rigidbody2D)) f.SetValue(script, Host.Prefab(Make(f.Name, 0f, 0f, typeof(Rigidbody2D))).GetComponent<Rigidbody2D>());
            else if (t.IsArray) f.SetValue(script, Array.CreateInstance(t.GetElementType(), 0));
            else if (t == typeof(AudioSource))
            {
                // Each source is on an object of its own and gets a clip named after its field, as
                // clips from Prefabs.Clip(f.Name) are. That is how the Boss9 test can count
                // "shootClip" in clipSource.played.
                AudioSource source = Make(f.Name).AddComponent<AudioSource>();
                source.clip = Prefabs.Clip(f.Name);
                f.SetValue(script, source);
            }
        }
        // The script is returned so that calls can chain, as in Fill(cut).icon.
        return script;
    }

    static Vector3 At(GameObject go) { return go.transform.position; }

    static void Lock(float x)
    {
        // The 1x2 trigger at height 1 carries LockCamera. The Boss1 test expects the camera to
        // stop following and sit at (x, 1, -10) once Fred walks into it.
        Prefabs.Trigger("Untagged", x, 1f, 1f, 2f).AddComponent<LockCamera>();
    }

    // Spots (positions) at x = x0 + i dx, y.
    static GameObject[] Spots(int n, float x0, float dx, float y)
    {
        GameObject[] spots = new GameObject[n];
        // Spots(7, 1.5f, -0.5f, 4f) gives x 1.5, 1.0, 0.5 … -1.5 at y 4. A negative dx makes the
        // row run from right to left.
        for (int i = 0; i < n; i++) spots[i] = Make("Spot", x0 + i * dx, y);
        return spots;
    }

    // A boss body that falls and jumps, standing on the solid box of its second child.
    static Rigidbody2D Body(Component boss, float width, float height, float mass = 1f)
    {
        Rigidbody2D rb = boss.GetComponent<Rigidbody2D>();
        // The body stops being kinematic so that gravity acts on it. The boss's own box stays a
        // trigger, so the solid box goes on a child; without a second child, GetChild(1) throws.
        rb.isKinematic = false;
        rb.mass = mass;
        boss.transform.GetChild(1).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return rb;
    }

    // What the boss leaves (gem, jewel) shows 1 s after its death.
    static void ShowsAfterOneSecond(Func<bool> shown)
    {
        // Checking at 0.9 s and again at 1.1 s brackets the 1 s mark by 0.1 s on each side. The
        // call has to come right after the killing hit.
        Host.RunSeconds(0.9f);
        Assert.False(shown());
        Host.RunSeconds(0.2f);
        Assert.True(shown());
    }

    // Fred, put beside the boss facing it, swings: the FredHit state holds his hit box on.
    static void Club(Component boss)
    {
        // Fred stands 0.9 units back along the way he faces. With localScale.x 1 and the boss at x
        // 1, he is placed at x 0.1; with -1 he is placed at x 1.9.
        Hero.transform.position = At(boss) - new Vector3(0.9f * Hero.transform.localScale.x, 0f);
        Animator anim = Hero.GetComponent<Animator>();
        anim.Play("FredHit");
        // Three steps in FredHit keep the hit box on long enough to touch the boss. Going back to
        // FredIdle for two steps means the next Club starts a new swing.
        Host.Step(3);
        anim.Play("FredIdle");
        Host.Step(2);
    }

    // One of Barney's rocks reaching the boss.
    static void Shoot(Component boss)
    {
        // The rock appears on the boss, has two steps to make contact, and is then destroyed so it
        // cannot hit again.
        GameObject rock = Object.Instantiate(Prefabs.BarneyRock(), At(boss), Quaternion.identity);
        Host.Step(2);
        Object.Destroy(rock);
    }

    [Fact]
    public void Boss1WaitsForTheLockThenRagesAtHitsAndDropsItsGem()
    {
        Arena();
        // The lock sits at x 0, between Fred at -3 and the boss at 3. Until Fred reaches it, the
        // boss must not move, its music source must be off and its wall must be down.
        Lock(0f);
        Boss1 boss = Boss<Boss1>(3f, 0.5f);
        Host.Step(30);
        Assert.False(boss.canMove || boss.source.enabled || boss.bossWall.activeSelf);

        // Holding right for 1.2 s walks Fred from x -3 past the lock, and this starts the fight.
        Hold(KeyCode.RightArrow, 1.2f);
        Assert.False(Camera.main.GetComponent<CinemachineBrain>().enabled);
        Assert.Equal(new Vector3(0f, 1f, -10f), At(Camera.main));
        Assert.True(boss.canMove && boss.source.isPlaying && boss.bossWall.activeSelf);
        // The boss has turned to face Fred, which is to the left, when localScale.x becomes -1.
        Assert.True(Host.RunUntil(() => boss.transform.localScale.x == -1f, 5f));

        // Each of the seven rounds waits for the boss to be moving near the middle (|x| < 2). It
        // clubs twice, checks that within 0.2 s the boss has lurched more than 1.5 to the right,
        // and then checks that it settles between x -3.6 and -3.4.
        for (int i = 0; i < 7; i++)
        {
            Assert.True(Host.RunUntil(() => boss.canMove && Mathf.Abs(At(boss).x) < 2f, 10f));
            float x = At(boss).x;
            Club(boss);
            Club(boss);                                         // while it rages it takes no hit
            Host.RunSeconds(0.2f);
            Assert.True(At(boss).x > x + 1.5f);
            Assert.True(Host.RunUntil(() => boss.canMove, 5f));
            Assert.InRange(At(boss).x, -3.6f, -3.4f);
        }
        Assert.Equal(1f, boss.transform.localScale.y);
        Host.RunUntil(() => boss.canMove && Mathf.Abs(At(boss).x) < 2f, 10f);
        Shoot(boss);
        Assert.Equal(-1f, boss.transform.localScale.y);
        ShowsAfterOneSecond(() => boss.gem.activeSelf);
        // The dead boss falls below y 0, while the camera stays where the lock put it.
        Assert.True(At(boss).y < 0f);
        Assert.Equal(new Vector3(0f, 1f, -10f), At(Camera.main));
        Assert.Empty(Host.errors);
    }

    // Boss3 at x 3 in a 1x2 box, its swing box reaching to x 1.9, rocks falling from x 1.5 to -1.5 at y 4.
    static Boss3 Boss3Arena(int seed)
    {
        Arena(seed);
        Boss3 boss = Boss<Boss3>(3f, 1f, "Swing");
        // The swing child's 0.6-wide box centred at x 2.2 spans x 1.9 to 2.5, just left of the
        // boss's 1x2 body at x 3.
        boss.GetComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        boss.transform.GetChild(0).position = new Vector3(2.2f, 1f);
        boss.transform.GetChild(0).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 2f);
        boss.cam = Camera.main.gameObject;
        boss.pickNumber = new[] { 0, 1 };
        // The seven rock spots run from x 1.5 to -1.5 in steps of 0.5. Seed 0 picks indices 2 and
        // 6, which are x 0.5 and -1.5.
        boss.rockPos = Spots(7, 1.5f, -0.5f, 4f);
        GameObject rock = Make("Rock", 0f, 0f, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D));
        rock.tag = "Rock";
        rock.layer = LayerMask.NameToLayer("Rock");
        rock.GetComponent<CircleCollider2D>().radius = 0.2f;
        CircleCollider2D shell = Make("Shell", 0f, 0f, typeof(CircleCollider2D)).GetComponent<CircleCollider2D>();
        shell.radius = 0.2f;
        shell.transform.SetParent(rock.transform);
        boss.rock1 = boss.rock2 = Host.Prefab(rock);
        Fill(rock.AddComponent<Boss3Rock>());
        return boss;
    }

    // Fred waits under the first falling rock with his club out and sends it back to the right.
    static Rigidbody2D ClubRock()
    {
        Host.RunUntil(() => GameObject.FindGameObjectWithTag("Rock") != null, 5f);
        Rigidbody2D rock = GameObject.FindGameObjectWithTag("Rock").GetComponent<Rigidbody2D>();
        // Fred is put 0.5 to the left of the rock and 3.55 below it, so his swing meets the rock
        // as it falls. The call passes once the rock is moving right.
        Hero.transform.position = At(rock) + new Vector3(-0.5f, -3.55f);
        Hero.GetComponent<Animator>().Play("FredHit");
        Assert.True(Host.RunUntil(() => rock.velocity.x > 0f, 1.5f));
        Hero.GetComponent<Animator>().Play("FredIdle");
        return rock;
    }

    [Fact]
    public void Boss3PoundsEveryFourSecondsTakesClubbedRocksButSwatsThemOnOddTurns()
    {
        Boss3 boss = Boss3Arena(0);
        Animator anim = boss.GetComponent<Animator>();
        // At 1.55 s the first pound has happened: two rocks are down, the hitting flag is set and
        // the camera's shake animator is on.
        Host.RunSeconds(1.55f);
        GameObject[] rocks = GameObject.FindGameObjectsWithTag("Rock");
        Assert.Equal(new[] { 0.5f, -1.5f }, new[] { At(rocks[0]).x, At(rocks[1]).x });
        Assert.True(anim.GetBool("hitting") && Camera.main.GetComponent<Animator>().enabled);
        Rigidbody2D rock = ClubRock();
        // On this odd turn, the rock that was clubbed toward the boss comes back to the left,
        // meaning the boss swatted it.
        Assert.True(Host.RunUntil(() => rock.velocity.x < 0f, 1f));
        // Barney's rock, fired right at 6 units/s from x 1.5, is gone within 0.2 s. It leaves a
        // hitEffect but does not set damaged.
        GameObject shot = Object.Instantiate(Prefabs.BarneyRock(), new Vector3(1.5f, 1f), Quaternion.identity);
        shot.GetComponent<Rigidbody2D>().velocity = new Vector2(6f, 0f);
        Host.RunSeconds(0.2f);
        Assert.True(shot == null && GameObject.Find("hitEffect(Clone)") != null && !anim.GetBool("damaged"));

        Host.RunUntil(() => Time.time > 5.55f, 4f);                // the next pound, an even turn
        // On this even turn, the clubbed rock gets through and sets damaged.
        ClubRock();
        Assert.True(Host.RunUntil(() => anim.GetBool("damaged"), 1f));
        // After that one rock hit, five clubs 3.1 s apart kill the boss, making six hits in all.
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(1f, boss.transform.localScale.y);
            Host.RunSeconds(3.1f);
            Club(boss);
        }
        Assert.Equal(-1f, boss.transform.localScale.y);
        ShowsAfterOneSecond(() => boss.jewel.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Boss5ThrowsLeapsHangsDropsAndDiesWithItsJewel()
    {
        Arena();
        Lock(-3f);
        Boss5 boss = Boss<Boss5>(2f, 0.5f);
        // The boss starts on groundPos. move has one flag per entry in pos, and pos[0] at (2, 3)
        // is the high spot it leaps to.
        boss.groundPos = Make("GroundPos", 2f, 0.5f);
        boss.move = new bool[4];
        boss.pos = new[] { Make("Pos", 2f, 3f), Make("Pos", 1f, 2.5f), Make("Pos", -1f, 2.5f), Make("Pos", -2.5f, 2.5f) };
        // The coconut prefab is tagged Weapon, so every throw can be counted with
        // FindGameObjectsWithTag.
        boss.ammo = Host.Prefab(Make("Coconut", 0f, 0f, typeof(AudioSource)));
        boss.ammo.tag = "Weapon";
        Fill(boss.ammo.AddComponent<MonkeyCoconut>());
        // Two steps in, the theme is playing and the wall is up. The first coconut is out; it is
        // past x 0 by 1.45 s, and a second has been thrown by 1.55 s.
        Host.Step(2);
        Assert.True(boss.themeSource.isPlaying && boss.wall.activeSelf);
        GameObject coconut = GameObject.FindGameObjectWithTag("Weapon");
        Host.RunSeconds(1.45f);
        Assert.True(At(coconut).x < 0f && GameObject.FindGameObjectsWithTag("Weapon").Length == 1);
        Host.RunSeconds(0.1f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Weapon").Length);

        // The boss leaps up to y 3, moves left past x 1, and then drops back to ground level at y
        // 0.5.
        Assert.True(Host.RunUntil(() => At(boss).y == 3f, 4f));
        Assert.True(Host.RunUntil(() => At(boss).x < 1f, 1f));
        Assert.True(Host.RunUntil(() => At(boss).y == 0.5f, 3f));

        // One shot and seven clubs kill the boss. Each club waits for the boss's box to be enabled
        // again, which is the window when it can be hit. The dead boss flies upward.
        Shoot(boss);
        for (int i = 0; i < 7; i++)
        {
            Assert.False(boss.isDead);
            Host.RunUntil(() => boss.GetComponent<BoxCollider2D>().enabled, 3f);
            Club(boss);
        }
        Assert.True(boss.isDead && boss.GetComponent<Rigidbody2D>().velocity.y > 0f);
        Assert.False(boss.themeSource.enabled);
        ShowsAfterOneSecond(() => GameObject.Find("jewel") != null);
        Assert.Empty(Host.errors);
    }

    static GameObject Web(bool horizontal)
    {
        GameObject web = Make(horizontal ? "WebH" : "WebV", 0f, 0f, typeof(Rigidbody2D));
        web.tag = "Weapon";
        // Horizontal webs have no gravity and fly straight; vertical webs fall. The WebH and WebV
        // names let Fire tell the two kinds apart.
        web.GetComponent<Rigidbody2D>().gravityScale = horizontal ? 0f : 1f;
        web.AddComponent<SpiderWeb>().horizontal = horizontal;
        return Host.Prefab(web);
    }

    // The flying things of the given name, tagged Weapon as they hurt the hero.
    static Rigidbody2D[] Fire(string name)
    {
        // Matching on a name prefix catches clones such as "WebH(Clone)". The result holds the
        // Rigidbody2D of each match, in the order FindGameObjectsWithTag returns them.
        return Array.ConvertAll(Array.FindAll(GameObject.FindGameObjectsWithTag("Weapon"), w => w.name.StartsWith(name)), w => w.GetComponent<Rigidbody2D>());
    }

    [Fact]
    public void Boss6DropsSpitsAtTheHeroSpraysOnTheSixthDropAndDies()
    {
        Arena();
        Lock(-3f);
        Boss6 boss = Boss<Boss6>(2.5f, 0.5f, "Face");
        boss.transform.GetChild(0).gameObject.AddComponent<SpriteRenderer>();
        boss.upPos = Spots(5, -2f, 1f, 4f);
        boss.downPos = Make("DownPos", 0f, 0.5f);
        boss.midPos = Make("MidPos", 0f, 2f);
        boss.webHorizontal = Web(true);
        boss.webVertical = Web(false);
        Host.Step(2);
        Assert.True(boss.themeSource.isPlaying && boss.leftCol.activeSelf && boss.GetComponent<BoxCollider2D>().enabled);

        // Within 8 s the boss drops to y 0.5 under one of the spots, facing right.
        Assert.True(Host.RunUntil(() => At(boss).y == 0.5f, 8f));
        Assert.Contains(At(boss).x, new[] { -2f, -1f, 0f, 1f, 2f });
        Assert.Equal(1f, boss.transform.localScale.x);
        // 1.5 s later there are two horizontal webs, and the second one moves left at 5 units/s.
        Host.RunSeconds(1.5f);
        Rigidbody2D[] webs = Fire("WebH");
        Assert.True(webs.Length == 2 && webs[1].velocity.x == -5f);
        // The boss can take up to 40 s to settle on midPos. A club there brings, 2 s later, a
        // spray of seven falling webs: index 0 moves left, index 3 falls straight down and index 6
        // moves right.
        Assert.True(Host.RunUntil(() => At(boss) == At(boss.midPos), 40f));
        Club(boss);
        Host.RunSeconds(2f);
        webs = Fire("WebV");
        Assert.Equal(7, webs.Length);
        Assert.True(webs[0].velocity.x < 0f && webs[3].velocity.x == 0f && webs[6].velocity.x > 0f);

        // One more club, then 28 of Barney's shots once the box is back on, and the boss dies only
        // at the end.
        Club(boss);
        Host.RunUntil(() => boss.GetComponent<BoxCollider2D>().enabled, 2f);
        for (int i = 0; i < 28; i++)
        {
            Assert.Equal(1f, boss.transform.localScale.y);
            Shoot(boss);
        }
        Assert.Equal(-1f, boss.transform.localScale.y);
        ShowsAfterOneSecond(() => boss.jewel.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Boss7WakesNearTheHeroTeleportsCastsBouncesWhenHitAndDies()
    {
        Arena();
        Boss7 boss = Boss<Boss7>(0f, 0f, "Hand", "Feet");
        // Feet is child 1 and Hand is child 0, so the 0.6x1 solid box goes on Feet.
        Rigidbody2D rb = Body(boss, 0.6f, 1f);
        // Eight teleport spots run from x 3.3 down to -3.0 at y 0.5.
        boss.pos = Spots(8, 3.3f, -0.9f, 0.5f);
        Host.Step(30);
        // Before Fred comes near, the boss is asleep: its theme source is off and its sprite is
        // hidden.
        Assert.False(boss.themeSource.enabled || boss.GetComponent<SpriteRenderer>().enabled);

        // Walking right for 0.5 s wakes the boss. Bats appear, the boss stands on the x of one of
        // the spots, and a spell comes within 7 s.
        Hold(KeyCode.RightArrow, 0.5f);
        Host.RunSeconds(0.5f);
        Assert.True(boss.themeSource.isPlaying);
        Assert.True(Host.RunUntil(() => GameObject.Find("batLeft(Clone)") != null, 3f));
        Assert.NotNull(GameObject.Find("batRight(Clone)"));
        Assert.Contains(At(boss).x, Array.ConvertAll(boss.pos, p => At(p).x));
        Assert.True(Host.RunUntil(() => GameObject.Find("spell(Clone)") != null, 7f));

        int jumps = 0;
        float vy = 0f;
        Club(boss);
        // A bounce is counted each time the vertical speed turns from ≤ 0 to > 0. The lambda
        // always returns false, so RunUntil runs the full 3 s and its result is ignored; four
        // bounces are expected.
        Host.RunUntil(() => { if (rb.velocity.y > 0f && vy <= 0f) jumps++; vy = rb.velocity.y; return false; }, 3f);
        Assert.Equal(4, jumps);
        // Nine more clubs, each waiting up to 10 s for the box to come back, make ten hits and the
        // death.
        for (int i = 0; i < 9; i++)
        {
            Assert.Equal(1f, boss.transform.localScale.y);
            Assert.True(Host.RunUntil(() => boss.GetComponent<BoxCollider2D>().enabled, 10f));
            Club(boss);
        }
        Assert.Equal(-1f, boss.transform.localScale.y);
        ShowsAfterOneSecond(() => boss.jewel.activeSelf);
        Assert.True(At(boss).y < 0f);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Boss9JumpsShootsRisesDropsDiesAndDialogue5TurnsItIntoTheDragon()
    {
        Arena();
        Boss9 boss = Boss<Boss9>(2f, 2f, "Mouth", "Feet");
        Body(boss, 0.8f, 1f);
        // Four rise spots are set at x -2, -0.5, 1 and 2.5, all at y 4.
        boss.upPos = Spots(4, -2f, 1.5f, 4f);
        // lavaPlatform, filled in by Boss<Boss9>, starts below the floor at y -1.
        boss.lavaPlatform.transform.position = new Vector3(0f, -1f);
        Dialogue5 cut = Make("Dialogue5").AddComponent<Dialogue5>();
        cut.boss = boss.gameObject;
        // Fill gives Dialogue5 its remaining references, the icon gets an Animator, and the screen
        // fade starts hidden.
        Fill(cut).icon.AddComponent<Animator>();
        cut.screenFade.SetActive(false);

        Animator camAnim = Camera.main.GetComponent<Animator>();
        Host.Step();
        // Within 20 s the lava platform appears, after two to four shots and exactly two camera
        // shakes.
        Assert.True(Host.RunUntil(() => boss.lavaPlatform.activeSelf, 20f));
        Assert.InRange(boss.clipSource.played.FindAll(n => n == "shootClip").Count, 2, 4);
        Assert.Equal(new[] { "shake", "shake" }, camAnim.triggers);
        Assert.Equal(1f, boss.transform.localScale.x);
        // The boss rises to y 4, the platform slides under its x, the boss goes to one of the up
        // spots, and then it drops below y 0.6.
        Assert.True(Host.RunUntil(() => At(boss).y == 4f, 2f));
        Assert.True(Host.RunUntil(() => At(boss.lavaPlatform).x == At(boss).x, 1f));
        Assert.True(boss.lavaPlatform.activeSelf);
        Assert.True(Host.RunUntil(() => Array.Exists(boss.upPos, p => At(p) == At(boss)), 3f));
        Assert.True(Host.RunUntil(() => At(boss).y < 0.6f, 3f));

        // Ten clubs, each waiting for the collider to come back on, kill the boss. isDead is read
        // from the Boss9 type, not from this instance.
        for (int i = 0; i < 10; i++)
        {
            Assert.False(Boss9.isDead);
            Assert.True(Host.RunUntil(() => boss.GetComponent<Collider2D>().enabled, 3f));
            Club(boss);
        }
        Assert.True(Boss9.isDead);
        // One step after the death, Fred's control is off and the save holds levelNo 10.
        Host.Step();
        Assert.False(Hero.GetComponent<Fred>().enabled);
        Assert.Equal(10, SaveData.LoadGame().levelNo);
        // At 2.1 s Fred is rising and the cutscene's ground is gone. At 4.1 s the dragon has
        // replaced the boss, and then the closing line plays and Map loads.
        Host.RunSeconds(2.1f);
        Assert.True(Hero.GetComponent<Rigidbody2D>().velocity.y > 0f && !cut.ground.activeSelf);
        Host.RunSeconds(2f);
        Assert.True(cut.dragon.activeSelf && !boss.gameObject.activeSelf);
        Assert.True(Host.RunUntil(() => cut.textField.text == "Where did they go? Nobody beats me and gets away with it!", 6f));
        Assert.True(Host.RunUntil(() => Host.activeScene == "Map", 6f));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void FinalFightRunsFromTheFirstLineThroughBothFightsToTheExits()
    {
        Arena();
        FinalBoss final = Boss<FinalBoss>(3.5f, 1f, "Mouth", "Body", "IdleCol", "LeanCol", "HitPoint");
        // Child 1, "Body", gets the 1.2x2 solid box, and the mass is set to 2.
        Body(final, 1.2f, 2f, 2f);
        // The boss lands about x 0.75; its boulders drop between it and Fred, in its breath's reach.
        final.boulderPos = Array.ConvertAll(Spots(4, -2f, 0.5f, 3f), p => p.transform);
        // The breath is a trigger 5 wide and 0.6 high tagged Weapon, and the projectile is tagged
        // Weapon too, so Fire can find their copies.
        final.flame = Prefabs.Trigger("Weapon", 0f, 0.3f, 5f, 0.6f);
        final.projectile.tag = "Weapon";
        GameObject boulder = Make("Boulder", 0f, 0f, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D));
        boulder.GetComponent<CircleCollider2D>().radius = 0.3f;
        final.boulder = Host.Prefab(boulder).GetComponent<Rigidbody2D>();
        // Each boulder carries FinalBossBoulder, whose flame reference is also tagged Weapon.
        Fill(boulder.AddComponent<FinalBossBoulder>()).flame.tag = "Weapon";
        final.gameObject.SetActive(false);
        // The dragon's script runs before the cutscene's, which clears FinalBoss.startDialogue3 on reading it.
        BabyDragon baby = Boss<BabyDragon>(2f, 0.5f, "Mouth", "Feet");
        Body(baby, 0.8f, 1f, 2f);
        baby.finalBoss = final.gameObject;
        Dialogue6 cut = Make("Dialogue6").AddComponent<Dialogue6>();
        Fill(cut).icon.AddComponent<Animator>();

        // Fight 1 starts with the first line, and a projectile appears within 1.1 s.
        Assert.True(Host.RunUntil(() => Dialogue6.startFight1, 4f));
        Assert.Equal("I'll teach you to mess with me!", cut.textField.text);
        Assert.True(Host.RunUntil(() => GameObject.Find("projectile(Clone)") != null, 1.1f));
        // 25 shots, 1.25 s apart, kill the baby dragon, and only the last one does.
        for (int i = 0; i < 25; i++)
        {
            Assert.False(BabyDragon.isDead);
            Shoot(baby);
            Host.RunSeconds(1.25f);
        }
        Assert.True(BabyDragon.isDead);
        Assert.True(Host.RunUntil(() => cut.textField.text == "OOOW! That does it! Help! MOMMA!", 4f));
        Assert.True(Host.RunUntil(() => final.gameObject.activeSelf, 6f));
        Shoot(final);                                               // not yet fight 2: no damage
        PlayerManager.heartCount = 2;
        Assert.True(Host.RunUntil(() => cut.textField.text == "What are YOU doing in MY mountain? GET OUT! NOW!", 15f));
        Assert.True(Host.RunUntil(() => cut.textField.text == "NEVER!", 8f));
        Assert.True(Host.RunUntil(() => Dialogue6.startFight2, 2f));
        Host.Step();
        Assert.Equal(5, PlayerManager.heartCount);

        Host.RunSeconds(1.05f);
        // 1.05 s into fight 2, three projectiles fly left at 3.5, 2.5 and 1.5 units/s.
        Assert.Equal(new[] { -3.5f, -2.5f, -1.5f }, Array.ConvertAll(Fire("projectile"), f => f.velocity.x));
        Host.RunSeconds(10f);
        Assert.Equal(4, Fire("flame").Length);
        // 20 shots, each fired while idleCol is up, end the fight. After the closing line, both
        // exits open and the side walls go away.
        for (int i = 0; i < 20; i++)
        {
            Assert.True(final.idleCol.activeSelf);
            Shoot(final);
            Host.RunSeconds(1.25f);
        }
        Assert.True(Host.RunUntil(() => cut.textField.text == "Beaten by a puny human!? Alright, alright already! I'll stop the lava!", 8f));
        Assert.True(baby.exit1.activeSelf && baby.exit2.activeSelf && !baby.leftCol.activeSelf && !baby.rightCol.activeSelf);
        Assert.Empty(Host.errors);
    }
}
