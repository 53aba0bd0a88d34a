/*
 * Follows the Haru monsters one frame at a time with Play.Until and reads their private fields
 * through Play.Field. It checks the Slime's idle, chase and attack distances and its sword, the
 * Spitter's thrown ball, the Bomber's growing blast, and the sprite clips chosen from each body's
 * velocity.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MonsterTests
{
    [Fact]
    public void MonstersChaseWithinSixAttackWithinOneAndGiveUpPastSixAndAHalf()
    {
        Play play = Play.Haru();
        Assert.Equal(MonsterState.IDLE, Play.State("Slime"));
        play.Do("hold w 200").Until(() => Play.State("Slime") == MonsterState.CHASING);
        Assert.InRange(Play.Distance("Player", "Slime"), 5.5f, 6f);
        play.Until(() => Play.State("Slime") == MonsterState.ATTACK);
        Assert.InRange(Play.Distance("Player", "Slime"), 0.9f, 1f);
        // This waits for the sword's own m_State, not the monster's ATTACK state, so it catches
        // the swing itself.
        play.Until(() => Play.Field<WeaponState>(Play.Named("SlimeWeapon").GetComponent<Sword>(), "m_State") == WeaponState.Attack);
        // The hit slows time, so the test waits for a scale of 1 and renewed chasing before
        // walking back past 6.5, where the Slime must give up.
        play.Until(() => Time.timeScale == 1f && Play.State("Slime") == MonsterState.CHASING).Do("hold s 90");
        Assert.Equal(MonsterState.IDLE, Play.State("Slime"));
        Assert.True(Play.Distance("Player", "Slime") > 6.5f);
    }

    [Fact]
    public void TheSpitterThrowsItsBallAtThePlayerAndHoldsItAgain()
    {
        Play play = Play.Haru().Do("hold d 60", "hold w 250");
        Projectile ball = Play.Named("SpitterWeapon").GetComponent<Projectile>();
        play.Until(() => ball.State == WeaponState.Attack);
        // The ball aims at the player's position when the throw starts, and it is unparented so it
        // flies in world space.
        Vector3 target = Play.Field<Vector3>(ball, "m_Target");
        Assert.Equal(Play.Position("Player"), target);
        Assert.Null(ball.transform.parent);
        Assert.True(ball.GetComponent<Renderer>().enabled);
        play.Do("wait 5");
        Assert.True(ball.transform.position.y > 1.5f);
        // The extra wait lets the return to Idle take effect before the ball is checked as hidden
        // and back under the Spitter.
        play.Until(() => ball.State == WeaponState.Idle).Do("wait 1");
        Assert.False(ball.GetComponent<Renderer>().enabled);
        Assert.Equal(Play.Named("Spitter").transform, ball.transform.parent);
    }

    [Fact]
    public void TheBlastGrowsFromTheBomberAndStartsSmallEachTime()
    {
        Play play = Play.Haru().Do("hold a 60", "hold w 250");
        Explosion blast = Play.Named("BomberWeapon").GetComponent<Explosion>();
        Assert.Equal(Vector3.zero, blast.transform.localScale);
        play.Until(() => blast.State == WeaponState.Attack).Do("wait 5");
        Assert.True(blast.transform.localScale.x > 1f);
        Assert.True(blast.GetComponent<SphereCollider>().radius > 1f);
        play.Until(() => blast.State == WeaponState.Idle).Do("wait 1");
        Assert.Equal(Vector3.zero, blast.transform.localScale);
        // Calling Attack directly resets the collider radius to 0.01, so each attack starts small
        // rather than at the last size.
        blast.Attack();
        Assert.Equal(0.01f, blast.GetComponent<SphereCollider>().radius);
    }

    [Fact]
    public void WalkingSpritesPlayTheirDirectionsClipAndStandingOnesHoldAFrame()
    {
        Play play = Play.Haru();
        GameObject sprite = Play.Named("SlimeSprite");
        Animator animator = sprite.GetComponent<Animator>();
        Rigidbody body = Play.Named("Slime").GetComponent<Rigidbody>();
        var seen = new HashSet<string>();
        for (int i = 0; i < 600; i++)
        {
            play.Host.Frames(1);
            Vector3 v = body.velocity;
            if (v.magnitude < 0.1f) continue;
            // Any x movement picks the side clip even if z also changes; otherwise positive z
            // gives walkBack and the rest gives walkFront, so (0, 0, -0.5) gives walkFront.
            string clip = v.x != 0f ? "walkSide" : v.z > 0f ? "walkBack" : "walkFront";
            Assert.Equal(clip, animator.state);
            // The side clip is mirrored through the x scale: moving right shows -1 and moving left
            // shows 1.
            if (clip == "walkSide") Assert.Equal(v.x > 0f ? -1f : 1f, sprite.transform.localScale.x);
            seen.Add(sprite.GetComponent<Renderer>().material.GetTexture("_BaseMap").name);
        }
        Assert.True(seen.Count >= 4);

        // Once the Slime has stopped, the texture taken a frame later must be the same 20 later,
        // so a standing sprite holds one frame.
        play.Until(() => body.velocity.magnitude < 0.1f).Do("wait 1");
        Texture2D still = sprite.GetComponent<Renderer>().material.GetTexture("_BaseMap");
        play.Do("wait 20");
        Assert.Equal(still, sprite.GetComponent<Renderer>().material.GetTexture("_BaseMap"));
    }
}
