/*
 * Holds movement keys in Haru and checks three things: D moves the player about two units along x
 * with a step sound playing, nothing drifts after release, and S then changes only z.
 */
using UnityEngine;
using Xunit;

public class MoveTests
{
    [Fact]
    public void WasdMovesThePlayerAtItsSpeedWithStepsAndStopsOnRelease()
    {
        Play play = Play.Haru().Do("hold d 29");
        Assert.True(Play.Sounding("step1") || Play.Sounding("step2"));
        Vector3 moved = Play.Position("Player");
        Assert.InRange(moved.x, 1.8f, 2.1f);
        Assert.Equal(0f, moved.z);

        play.Do("wait 30");
        Assert.Equal(moved, Play.Position("Player"));
        play.Do("hold s 14");
        Assert.InRange(Play.Position("Player").z, -1.1f, -0.8f);
        Assert.Equal(moved.x, Play.Position("Player").x);
    }
}
