// J25-J28 through the enemies as the levels hold them, near Fred as PlayerManager spawns him.
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    static T Enemy<T>(float x, float y, bool solid = false) where T : Component
    {
        return Prefabs.Enemy(typeof(T), x, y, solid).GetComponent<T>();
    }

    static Vector3 At(Component c) { return c.transform.position; }

    // A club swing as Fred's animator plays it: the hit box is on while in the FredHit state.
    static void Club()
    {
        Hero.GetComponent<Animator>().Play("FredHit");
        Host.Step(2);
        Hero.GetComponent<Animator>().Play("FredIdle");
        Host.Step(2);
    }

    // One of Barney's rocks arriving where the target is.
    static void Rock(Component target)
    {
        Object.Instantiate(Prefabs.BarneyRock(), At(target), Quaternion.identity);
        Host.Step(2);
    }

    // J25
    [Fact]
    public void EnemyWakesWhenTheHeroNearsAndDiesOfOneClubHit()
    {
        Level();
        EnemyController enemy = Enemy<EnemyController>(1.5f, 0.25f);
        enemy.playerRadius = 1f;
        Host.Step(2);
        Assert.False(enemy.allowMovement);
        Hold(KeyCode.RightArrow, 0.3f);
        Assert.True(enemy.allowMovement);

        Club();
        Assert.True(enemy.isDead);
        Assert.True(enemy.GetComponent<Animator>().IsTriggerSet("death"));
        Assert.False(enemy.GetComponent<BoxCollider2D>().enabled);
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));
        Host.RunSeconds(0.3f);
        Assert.Null(GameObject.Find("HitEffect(Clone)"));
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
        enemy.hasShell = true;
        Host.Step();
        Rock(enemy);
        Assert.False(enemy.hasShell);
        Rock(enemy);
        Assert.False(enemy.isDead);
        Rock(enemy);
        Assert.True(enemy.isDead);
    }
}
