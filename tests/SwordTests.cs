/*
 * Fights the Slime with the sword, polling Health and State through Play, to check hitstun,
 * knockback, camera shake, and the coins and particles from a kill. It also checks that T undoes
 * the death and its reward, and calls Damage directly to show that a second hit during hitstun is
 * ignored.
 */
using UnityEngine;
using Xunit;

public class SwordTests
{
    [Fact]
    public void TheSwordHurtsKnocksBackAndKillsAMonster()
    {
        Play play = Play.Haru().Do("hold w 200").Until(() => Play.Distance("Player", "Slime") < 1.3f);
        Vector3 camera = Play.Position("Main Camera");
        play.Do("press space").Until(() => Play.Health("Slime") == 1, 30);
        Assert.Equal(MonsterState.HITSTUN, Play.State("Slime"));
        // During hitstun, time runs at 0.01 and the sprite glows, and a second swing must not
        // lower health.
        Assert.Equal(0.01f, Time.timeScale);
        Assert.Equal(1f, Play.Named("SlimeSprite").GetComponent<Renderer>().material.GetFloat("_glow"));
        play.Do("press space");
        Assert.Equal(1, Play.Health("Slime"));
        Assert.NotEqual(camera, Play.Position("Main Camera"));
        float hitAt = Play.Distance("Player", "Slime");
        play.Do("wait 15");
        // Fifteen later, the knockback has pushed the Slime more than a unit further away, and
        // time and the camera are back to normal.
        Assert.True(Play.Distance("Player", "Slime") > hitAt + 1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(camera, Play.Position("Main Camera"));

        play.Until(() => Play.Distance("Player", "Slime") < 1.3f).Do("press space")
            .Until(() => Play.State("Slime") == MonsterState.DEAD, 60);
        Assert.Contains("coins=10 ", play.Do("wait 1").Screen);
        Assert.Equal(1, HudManager.Instance.MonsterKill);
        Assert.Equal(10, Play.Named("SlimeCoins").GetComponent<ParticleSystem>().particleCount);
        Assert.False(Play.Named("SlimeWeapon").GetComponent<Renderer>().enabled);
        Assert.False(Play.Named("SlimeSprite").GetComponent<BillboardGraphics>().enabled);

        // Rewinding from the kill revives the Slime, shows its sprite and weapon again and takes
        // the 10 coins back.
        play.Do("press t").Until(() => Time.timeScale == 1f);
        Assert.NotEqual(MonsterState.DEAD, Play.State("Slime"));
        Assert.True(Play.Named("SlimeSprite").GetComponent<BillboardGraphics>().enabled);
        Assert.True(Play.Named("SlimeWeapon").GetComponent<Renderer>().enabled);
        Assert.Contains("coins=0 ", play.Do("wait 1").Screen);
    }

    [Fact]
    public void HitsDuringHitstunDoNotCount()
    {
        Play.Haru();
        Play.Monster("Slime").Damage(1, Vector2.up);
        Play.Monster("Slime").Damage(1, Vector2.up);
        Assert.Equal(1, Play.Health("Slime"));
    }
}
