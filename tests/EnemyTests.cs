// The enemies as the levels hold them, near Fred as PlayerManager spawns him.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test calls Level(), places one enemy or hazard, steps simulated time with Host and checks
/// positions, flags or sprites at chosen moments; the timings in the asserts bracket when each
/// behaviour starts or ends.
/// </summary>
public class EnemyTests : GameTest
{
    static T Enemy<T>(float x, float y, bool solid = false) where T : Component
    {
        // Returns the T component from the built object so a test can set its fields before the
        // next Host step; solid is passed on to Prefabs.Enemy unchanged.
        return Prefabs.Enemy(typeof(T), x, y, solid).GetComponent<T>();
    }

    // A club swing as Fred's animator plays it: the hit box is on while in the FredHit state.
    static void Club()
    {
        Hero.GetComponent<Animator>().Play("FredHit");
        // Two steps in each state let the state take hold before it changes, and ending in
        // FredIdle leaves the hit box off, so one call counts as one swing.
        Host.Step(2);
        Hero.GetComponent<Animator>().Play("FredIdle");
        Host.Step(2);
    }

    // One of Barney's rocks arriving where the target is.
    static void Rock(Component target)
    {
        // The rock is spawned right at the target rather than thrown, so the hit lands within the
        // two steps that follow.
        Object.Instantiate(Prefabs.BarneyRock(), At(target), Quaternion.identity);
        Host.Step(2);
    }

    [Fact]
    public void EnemyWakesWhenTheHeroNearsAndDiesOfOneClubHit()
    {
        Level();
        EnemyController enemy = Enemy<EnemyController>(1.5f, 0.25f);
        // With radius 1 the enemy at x 1.5 is still asleep two steps after the start and wakes
        // only once the hero has walked right for 0.3 s.
        enemy.playerRadius = 1f;
        Host.Step(2);
        Assert.False(enemy.allowMovement);
        Hold(KeyCode.RightArrow, 0.3f);
        Assert.True(enemy.allowMovement);

        Club();
        // One swing kills it: the death trigger is set, its BoxCollider2D goes off, and a
        // HitEffect clone appears that is gone 0.3 s later.
        Assert.True(enemy.isDead);
        Assert.True(enemy.GetComponent<Animator>().IsTriggerSet("death"));
        Assert.False(enemy.GetComponent<BoxCollider2D>().enabled);
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));
        Host.RunSeconds(0.3f);
        Assert.Null(GameObject.Find("HitEffect(Clone)"));
        // The body is thrown above y 0.5, and it is destroyed between 4.8 s (0.3 + 4.5) and 5.0 s
        // after the hit.
        Assert.True(At(enemy).y > 0.5f);
        Host.RunSeconds(4.5f);
        Assert.False(enemy == null);
        Host.RunSeconds(0.2f);
        Assert.True(enemy == null);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AShellTakesTheFirstHitAndARockOneLife()
    {
        Level();
        EnemyController enemy = Enemy<EnemyController>(3f, 0.25f);
        // With a shell the enemy takes three rocks: the first strips the shell, the second leaves
        // it alive, the third kills it.
        enemy.hasShell = true;
        Host.Step();
        Rock(enemy);
        Assert.False(enemy.hasShell);
        Rock(enemy);
        Assert.False(enemy.isDead);
        Rock(enemy);
        Assert.True(enemy.isDead);
    }

    [Fact]
    public void BatSwoopsInItsDirection()
    {
        Level();
        Bat bat = Enemy<Bat>(2f, 1.5f);
        bat.right = true;
        Host.RunSeconds(1f);
        // After 1 s the bat is near (3, 1.25), about 1 to the right and 0.25 below its start; by 2
        // s it is past x 3.9 and above that low point.
        Vector3 low = At(bat);
        Host.RunSeconds(1f);
        Assert.InRange(low.x, 2.9f, 3.1f);
        Assert.InRange(low.y, 1.2f, 1.3f);
        Assert.True(At(bat).x > 3.9f && At(bat).y > low.y);
    }

    [Fact]
    public void Bat2RisesThenDivesAtTheHero()
    {
        Level();
        Bat2 bat = Enemy<Bat2>(3f, 1f);
        bat.GetComponent<EnemyController>().speed = 2.5f;
        // From y 1 to 3.5 is 2.5 units, so at speed 2.5 the rise ends in about 1 s, and 1.05 s
        // bounds it.
        Assert.True(Host.RunUntil(() => At(bat) == new Vector3(3f, 3.5f), 1.05f));
        Host.RunSeconds(0.3f);
        // The dive is measured from the top point: 0.3 s later its direction must lie within a dot
        // product of 0.99 of the line from that point to the hero.
        Vector3 dive = (At(bat) - new Vector3(3f, 3.5f)).normalized;
        Assert.True(Vector2.Dot(dive, (At(Hero.transform) - new Vector3(3f, 3.5f)).normalized) > 0.99f);
        Host.RunSeconds(2.8f);
        Assert.True(bat == null);
    }

    [Fact]
    public void BeeFliesLeftAndDivesAtANearHero()
    {
        Level();
        Bee bee = Enemy<Bee>(4f, 1.5f);
        bee.GetComponent<EnemyController>().playerRadius = 5f;
        // After 1 s the bee is still at y 1.5 with x near 3, so it flies left at about 1 per
        // second; its dive starts between x 1.9 and 2.3.
        Host.RunSeconds(1f);
        Assert.Equal(1.5f, At(bee).y);
        Assert.InRange(At(bee).x, 2.9f, 3.1f);
        Assert.True(Host.RunUntil(() => At(bee).y < 1.5f, 2f));
        Assert.InRange(At(bee).x, 1.9f, 2.3f);
    }

    [Fact]
    public void BlackBirdRisesThenDives()
    {
        Level();
        BlackBird bird = Enemy<BlackBird>(3f, 1f);
        // From (3, 1) it reaches (3.5, 1.5) within 0.75 s; 0.5 s later it is left of 2.2 and below
        // 1.2, and it is destroyed within 4.6 s after that.
        Assert.True(Host.RunUntil(() => At(bird) == new Vector3(3.5f, 1.5f), 0.75f));
        Host.RunSeconds(0.5f);
        Assert.True(At(bird).x < 2.2f && At(bird).y < 1.2f);
        Host.RunSeconds(4.6f);
        Assert.True(bird == null);
    }

    [Fact]
    public void RedBirdHoversThenSwoopsAtTheHero()
    {
        Level();
        RedBird bird = Enemy<RedBird>(3f, 2f);
        bird.GetComponent<EnemyController>().playerRadius = 1.5f;
        // While the hero is outside radius 1.5 the bird stays at x 3, bobbing between y 2 and
        // 2.31.
        Host.RunSeconds(1f);
        Assert.Equal(3f, At(bird).x);
        Assert.InRange(At(bird).y, 2f, 2.31f);
        Hold(KeyCode.RightArrow, 0.8f);
        float start = At(bird).y;
        // After the hero walks right for 0.8 s, the swoop goes over 1.5 below the hover height and
        // left of x 0 within 0.9 s, then climbs again.
        Host.RunSeconds(0.9f);
        Vector3 low = At(bird);
        Host.RunSeconds(0.5f);
        Assert.True(low.x < 0f && low.y < start - 1.5f && At(bird).y > low.y);
    }

    [Fact]
    public void GhostAppearsNearTheHeroAndGoesDormantWhenHit()
    {
        Level();
        Ghost ghost = Enemy<Ghost>(3f, 1f);
        ghost.radius = 2f;
        ghost.normal = Prefabs.Sprite("Ghost");
        ghost.dormant = Prefabs.Sprite("GhostDormant");
        ghost.hitEffect = Prefabs.HitEffect();
        SpriteRenderer look = ghost.GetComponent<SpriteRenderer>();
        Host.Step(2);
        // With radius 2 the ghost at x 3 is hidden two steps in and shows, with its collider on,
        // once the hero has walked right 0.4 s; a second later it has moved left past 2.5.
        Assert.False(look.enabled);
        Hold(KeyCode.RightArrow, 0.4f);
        Assert.True(look.enabled && ghost.GetComponent<BoxCollider2D>().enabled);
        Host.RunSeconds(1f);
        Assert.True(At(ghost).x < 2.5f);

        Rock(ghost);
        // Hit by a rock, it keeps the dormant sprite, keeps its collider off and stays still for
        // at least 2.3 s, and has its normal sprite back by 2.6 s.
        Vector3 still = At(ghost);
        Host.RunSeconds(2.3f);
        Assert.Equal("GhostDormant", look.sprite.name);
        Assert.False(ghost.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(still, At(ghost));
        Host.RunSeconds(0.3f);
        Assert.Equal("Ghost", look.sprite.name);
    }

    [Fact]
    public void LizardDinoWalksTurnsToTheHeroAndStopsAtEdgesAndWalls()
    {
        Level();
        // A wall over x -1.1..-0.9; walker goes 1 left in its first second, then by 3 s waits near
        // -1.6, short of the wall; edge, with radius 5, ends near -4.8.
        Prefabs.Ground(-1f, 0.5f, 0.2f, 1f);
        LizardDino walker = Enemy<LizardDino>(-2f, 0.25f);
        LizardDino edge = Enemy<LizardDino>(-4.3f, 0.25f);
        edge.GetComponent<EnemyController>().playerRadius = 5f;
        Host.RunSeconds(1f);
        Assert.InRange(At(walker).x, -3.05f, -2.95f);
        Host.RunSeconds(2f);
        Assert.InRange(At(walker).x, -1.65f, -1.55f);
        Assert.InRange(At(edge).x, -4.8f, -4.75f);
    }

    // A frog as its level holds it: its trigger box, a round foot on a body, and its hit effect.
    static Frog AFrog(float x, float y)
    {
        Frog frog = Enemy<Frog>(x, y);
        frog.gameObject.AddComponent<CircleCollider2D>().radius = 0.25f;
        // The dynamic Rigidbody2D makes physics carry the knockback and jumps whose distances the
        // frog tests measure.
        frog.gameObject.AddComponent<Rigidbody2D>();
        frog.hitEffect = Prefabs.HitEffect();
        return frog;
    }

    [Fact]
    public void FrogJumpsTwoSecondsAfterEachLandingAndAClubHitKnocksItBack()
    {
        Level();
        // This floor spans x 5..15 and its top is at 0, so the frog has room to jump both ways.
        Prefabs.Ground(10f, -0.5f, 10f, 1f);
        Frog frog = AFrog(0.8f, 0.25f);
        Host.Step();
        Club();
        Host.RunSeconds(0.3f);
        // The club knocks the frog up and right, past x 1.2 and above 0.5, and its BoxCollider2D
        // comes back on within 4 s.
        Assert.True(At(frog).x > 1.2f && At(frog).y > 0.5f);
        Assert.True(Host.RunUntil(() => frog.GetComponent<BoxCollider2D>().enabled, 4f));
        // side is 1, then -1: after each landing the frog stays within 0.1 for 1.9 s, has jumped
        // over 0.5 in that direction by 2.2 s, and comes back down below y 0.26.
        for (int side = 1; side >= -1; side -= 2)
        {
            float x = At(frog).x;
            Host.RunSeconds(1.9f);
            Assert.Equal(x, At(frog).x, 1);
            Host.RunSeconds(0.3f);
            Assert.True((At(frog).x - x) * side > 0.5f);
            Assert.True(Host.RunUntil(() => At(frog).y < 0.26f, 2f));
        }
    }

    [Fact]
    public void AClubbedFrogOnALedgeRecoversAfterItsBounces()
    {
        Level(2f, 1.5f);
        // The ledge spans x -1..13 with its top at 1, and the frog sits on it at y 1.25; the club
        // turns its collider off until the bounces end.
        Prefabs.Ground(6f, 0.5f, 14f, 1f);
        Frog frog = AFrog(2.8f, 1.25f);
        Host.Step();
        Club();
        Assert.False(frog.GetComponent<BoxCollider2D>().enabled);
        Assert.True(Host.RunUntil(() => frog.GetComponent<BoxCollider2D>().enabled, 4f));
    }

    [Fact]
    public void FurbyWalksTurnsAtWallsAndHopsAtANearHero()
    {
        Level();
        // A block over x -4..-3 up to y 1 for the furby to turn at; after 1 s it is near x -2 with
        // scale x -1, then hops within a second, by x -1.3..-0.95.
        Prefabs.Ground(-3.5f, 0.5f, 1f, 1f);
        Furby furby = Enemy<Furby>(-2f, 0.25f, true);
        furby.GetComponent<EnemyController>().disableKinematicRigidbody = true;
        Host.RunSeconds(1f);
        Assert.InRange(At(furby).x, -2.05f, -1.95f);
        Assert.Equal(-1f, furby.transform.localScale.x);
        Assert.True(Host.RunUntil(() => At(furby).y > 0.4f, 1f));
        Assert.InRange(At(furby).x, -1.3f, -0.95f);
    }

    [Fact]
    public void JumpingSnakeJumpsAtTheHero()
    {
        Level(1f);
        JumpingSnake snake = Enemy<JumpingSnake>(3f, 0.25f, true);
        // With the hero at x 1, the snake is airborne and left of 2.8 after 0.3 s, left of 2.5 by
        // 0.9 s, and jumps again within 0.5 s.
        Host.RunSeconds(0.3f);
        Assert.True(At(snake).y > 0.5f && At(snake).x < 2.8f);
        Host.RunSeconds(0.6f);
        Assert.True(At(snake).x < 2.5f);
        Assert.True(Host.RunUntil(() => At(snake).y > 0.5f, 0.5f));
        // Its body stops at Fred's box, where its hurt box of the same size touches him.
        Assert.True(Host.RunUntil(() => PlayerManager.heartCount == 2, 2f));
    }

    [Fact]
    public void PogoManBouncesWithItsShellAndRunsWithoutIt()
    {
        Level();
        PogoMan pogo = Enemy<PogoMan>(3f, 0.25f, true);
        pogo.GetComponent<EnemyController>().hasShell = true;
        // With its shell it bounces up and left within 0.2 s; after a rock it has no child objects
        // a second later, stays at y 0.25 and moves left by over 0.3 in 0.5 s.
        Host.RunSeconds(0.2f);
        Assert.True(At(pogo).y > 0.4f && At(pogo).x < 3f);
        Rock(pogo);
        Host.RunSeconds(1f);
        Assert.Equal(0, pogo.transform.childCount);
        float x = At(pogo).x;
        Host.RunSeconds(0.5f);
        Assert.Equal(0.25f, At(pogo).y, 2);
        Assert.True(At(pogo).x < x - 0.3f);
    }

    [Fact]
    public void PogoMonkeyBouncesAtTheHero()
    {
        Level(1f);
        PogoMonkey monkey = Enemy<PogoMonkey>(3f, 0.25f, true);
        Host.RunSeconds(0.3f);
        Assert.True(At(monkey).y > 0.5f && At(monkey).x < 3f);
        // Each bounce lands below 0.26 within 1 s and leaves again within 0.3 s, until the hero
        // loses a heart, within 5 s.
        Assert.True(Host.RunUntil(() => At(monkey).y < 0.26f, 1f));
        Assert.True(Host.RunUntil(() => At(monkey).y > 0.5f, 0.3f));
        Assert.True(Host.RunUntil(() => PlayerManager.heartCount == 2, 5f));
    }

    [Fact]
    public void SeaHorseBouncesOnEachLanding()
    {
        Level();
        SeaHorse horse = Enemy<SeaHorse>(3f, 1f, true);
        horse.GetComponent<EnemyController>().disableKinematicRigidbody = true;
        for (int i = 0; i < 3; i++)
        {
            // Starting at y 1, each of three landings goes below 0.26 and is followed within a
            // second by a rise above 1.
            Assert.True(Host.RunUntil(() => At(horse).y < 0.26f, 1f));
            Assert.True(Host.RunUntil(() => At(horse).y > 1f, 1f));
        }
    }

    [Fact]
    public void MonkeyThrowsCoconutsAtTheHeroAndAClubSendsThemBack()
    {
        Level();
        Monkey monkey = Enemy<Monkey>(3f, 1.5f);
        Make("Hand", 2.8f, 1.5f).transform.SetParent(monkey.transform);
        GameObject nut = Prefabs.Trigger("Weapon", 0f, 0f, 0.2f, 0.2f);
        nut.AddComponent<AudioSource>();
        nut.AddComponent<MonkeyCoconut>().hitEffect = Prefabs.HitEffect();
        monkey.coconut = Host.Prefab(nut);
        // The first coconut appears between 1.15 and 1.25 s; playing FredHit then sends it back to
        // the right, past x 0.7 and still moving right.
        Host.RunSeconds(1.15f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Weapon"));
        Host.RunSeconds(0.1f);
        Transform coconut = GameObject.FindGameObjectWithTag("Weapon").transform;
        Hero.GetComponent<Animator>().Play("FredHit");
        Host.RunSeconds(0.5f);
        float x = coconut.position.x;
        Host.RunSeconds(0.1f);
        Assert.True(x > 0.7f && coconut.position.x > x);
        Hero.GetComponent<Animator>().Play("FredIdle");
        // A second Weapon-tagged object appears between 4.3 and 4.5 s after the start.
        Host.RunSeconds(2.45f);
        Assert.Single(GameObject.FindGameObjectsWithTag("Weapon"));
        Host.RunSeconds(0.2f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Weapon").Length);
    }

    [Fact]
    public void GargoyleShootsAtTheHeroAndIsStunnedWhenHit()
    {
        Level();
        Gargoyle gargoyle = Enemy<Gargoyle>(3f, 1.5f);
        GameObject shot = Make("Shot", 0f, 0f, typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(GargoyleProjectile));
        shot.tag = "Weapon";
        shot.GetComponent<CircleCollider2D>().isTrigger = true;
        gargoyle.projectile = Host.Prefab(shot);
        gargoyle.hitEffect = Prefabs.HitEffect();
        // The shot is spawned by 3.05 s at the gargoyle's position with its sprite off, is shown
        // by 4.05 s, and then flies along the line from the gargoyle to the hero.
        Host.RunSeconds(3.05f);
        SpriteRenderer look = GameObject.FindGameObjectWithTag("Weapon").GetComponent<SpriteRenderer>();
        Assert.Equal(At(gargoyle), At(look));
        Assert.False(look.enabled);
        Host.RunSeconds(1f);
        Assert.True(look.enabled);
        Vector3 from = At(look);
        Host.RunSeconds(0.2f);
        Assert.True(Vector2.Dot((At(look) - from).normalized, (At(Hero.transform) - At(gargoyle)).normalized) > 0.99f);

        // A rock destroys the shot, sets damaged, and keeps the gargoyle's collider off for at
        // least 2.9 s; it is back on by 3.1 s.
        Rock(gargoyle);
        Assert.True(look == null);
        Assert.True(gargoyle.GetComponent<Animator>().GetBool("damaged"));
        Host.RunSeconds(2.9f);
        Assert.False(gargoyle.GetComponent<BoxCollider2D>().enabled);
        Host.RunSeconds(0.2f);
        Assert.True(gargoyle.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void SpellFliesAtTheHeroAndIsGoneOnTouch()
    {
        Level();
        GameObject spell = Prefabs.Trigger("Spell", 3f, 0.45f, 0.2f, 0.2f);
        spell.AddComponent<Spell>();
        Host.RunSeconds(0.5f);
        // From x 3 to about 1 in 0.5 s is 4 per second; by 0.8 s the spell has touched Fred, is
        // destroyed and has cursed him.
        Assert.InRange(spell.transform.position.x, 0.95f, 1.05f);
        Host.RunSeconds(0.3f);
        Assert.True(spell == null);
        Assert.True(Fred.cursed);
    }

    [Fact]
    public void PiranhaJumpsWhenTheHeroNears()
    {
        Level();
        Piranha fish = Enemy<Piranha>(2.5f, -1.5f);
        // The negative jumpX sends the fish left: 0.5 s later it is above 1 and left of 2.1, and
        // by 2 s it is back below its start at -1.5.
        fish.jumpX = -50f;
        fish.jumpY = 400f;
        Host.RunSeconds(0.5f);
        Assert.True(At(fish).y > 1f && At(fish).x < 2.1f);
        Host.RunSeconds(1.5f);
        Assert.True(At(fish).y < -1.5f);
    }

    [Fact]
    public void Piranha2FollowsItsTargets()
    {
        Level();
        Piranha2 fish = Enemy<Piranha2>(2f, 1f);
        // target is set through Prefabs.Set; the fish reaches (1, 1) within 1.1 s with scale x -1,
        // then (3, 1) within 2.1 s with scale x 1, about 1 unit per second.
        Prefabs.Set(fish, "target", new[] { Make("Left", 1f, 1f).transform, Make("Right", 3f, 1f).transform });
        fish.swapRight = 1;
        Assert.True(Host.RunUntil(() => At(fish) == new Vector3(1f, 1f), 1.1f));
        Assert.Equal(-1f, fish.transform.localScale.x);
        Assert.True(Host.RunUntil(() => At(fish) == new Vector3(3f, 1f), 2.1f));
        Assert.Equal(1f, fish.transform.localScale.x);
    }

    [Fact]
    public void CrocHeadOpensAfterTheHeroLeavesThenCloses()
    {
        Level();
        GameObject croc = Prefabs.Trigger("Untagged", 0f, 0.5f);
        CrocHead head = croc.AddComponent<CrocHead>();
        head.close = Prefabs.Sprite("CrocClose");
        head.open = Prefabs.Sprite("CrocOpen");
        SpriteRenderer look = croc.AddComponent<SpriteRenderer>();
        Host.Step();
        // The head stays closed while the hero stands in its trigger and opens once he walks right
        // for 0.4 s; it stays open at least 0.7 s and closes by 1 s.
        Assert.Equal("CrocClose", look.sprite.name);
        Hold(KeyCode.RightArrow, 0.4f);
        Assert.Equal("CrocOpen", look.sprite.name);
        Host.RunSeconds(0.7f);
        Assert.Equal("CrocOpen", look.sprite.name);
        Host.RunSeconds(0.3f);
        Assert.Equal("CrocClose", look.sprite.name);
    }

    [Fact]
    public void SleepingDragonBlowsItsFlameEveryFourSecondsHeardOnlyNear()
    {
        Level();
        GameObject dragon = Make("SleepingDragon", 8f, 1f, typeof(SpriteRenderer), typeof(AudioSource), typeof(SleepingDragon));
        SleepingDragon sleeper = dragon.GetComponent<SleepingDragon>();
        sleeper.idle = Prefabs.Sprite("DragonIdle");
        sleeper.blow = Prefabs.Sprite("DragonBlow");
        sleeper.clip = Prefabs.Clip("Blow");
        sleeper.flame = Make("Flame", 7f, 1f);
        AudioSource sound = dragon.GetComponent<AudioSource>();
        Host.Step(2);
        // The flame is lit at the start and off by 2.1 s; the volume is 0 while the hero is far
        // and 1 after he walks right for 0.5 s.
        Assert.True(sleeper.flame.activeSelf);
        Assert.Equal(0f, sound.volume);
        Host.RunSeconds(2.1f);
        Assert.False(sleeper.flame.activeSelf);
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.Equal(1f, sound.volume);
        // The flame comes back between 3.95 and 4.05 s, and the Blow clip has then been played
        // twice, once for each flame.
        Host.RunSeconds(1.35f);
        Assert.False(sleeper.flame.activeSelf);
        Host.RunSeconds(0.1f);
        Assert.True(sleeper.flame.activeSelf);
        Assert.Equal(new[] { "Blow", "Blow" }, sound.played);
    }
}
