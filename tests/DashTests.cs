/*
 * Compares how far the player moves along x under normal walking and under the dash, which works
 * only once it has been bought with the chest's coins. It also checks that the show zone reveals
 * Secret only after that purchase.
 */
using UnityEngine;
using Xunit;

public class DashTests
{
    /// <summary>
    /// Takes only the player's x change across the command, so it measures D and A holds.
    /// </summary>
    private static float Walked(Play play, string command)
    {
        float x = Play.Position("Player").x;
        play.Do(command);
        return Play.Position("Player").x - x;
    }

    [Fact]
    public void BoughtDashBurstsWithTrailAndShakeThenCoolsDown()
    {
        Play play = Play.Haru();
        float normal = Walked(play, "hold d+shift 20");
        Assert.InRange(normal, 1.2f, 1.5f);

        play.Do("hold a 20", "hold w 50", "press v", "hold s 20", "hold a 90", "press v", "wait 130");
        Assert.True(Play.Player.CanDash);
        Vector3 camera = Play.Position("Main Camera");
        // A dash of 4 covers 0.8 to 1.1, close to what 20 of walking covers, while the camera
        // shakes and the trail is on.
        Assert.InRange(Walked(play, "hold d+shift 4"), 0.8f, 1.1f);
        Assert.NotEqual(camera, Play.Position("Main Camera"));
        Assert.True(Play.Player.GetComponent<TrailRenderer>().enabled);
        play.Do("wait 10");
        Assert.Equal(camera, Play.Position("Main Camera"));
        Assert.False(Play.Player.GetComponent<TrailRenderer>().enabled);
        Assert.InRange(Walked(play, "hold d 20"), 1.2f, 1.5f);
        // Right after the burst, shift gives plain walking distance again, which shows the
        // cooldown.
        Assert.InRange(Walked(play, "hold d+shift 20"), 1.2f, 1.5f);
    }

    [Fact]
    public void TheShowZoneShowsItsObjectOnlyAfterDashIsBought()
    {
        Play play = Play.Haru().Do("hold d 90", "hold w 30");
        Assert.DoesNotContain("shown Secret", play.Screen);

        play.Do("hold s 30", "hold a 90", "hold w 50", "press v", "hold s 20", "hold a 90", "press v", "hold d 180");
        Assert.Contains("shown Secret", play.Screen);
        play.Do("hold d 30");
        Assert.DoesNotContain("shown Secret", play.Screen);
    }
}
