// J11-J13 through the heroes as PlayerManager spawns them: Controller2D's moves, ledges, bars, stars and death.
using UnityEngine;
using Xunit;

public class HeroTests : GameTest
{
    [Fact]
    public void FredLandsOnGroundAndStopsAtAWallAndACeiling()
    {
        Level(0f, 2f);
        Prefabs.Ground(2f, 1f, 1f, 2f);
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
        Host.RunUntil(() => (top = Mathf.Max(top, Hero.transform.position.y)) > 2f, 0.5f);
        Assert.Equal(1.05f, top, 2);
    }
}
