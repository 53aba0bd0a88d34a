/*
 * Walks through Haru's zones and reads the screen text. Two nearby monsters switch the forest
 * music to its fight track and leaving them brings the calm track back, the music zone starts the
 * final tracks and shows the boss bar only inside it, and the camera zone swaps the active virtual
 * camera.
 */
using Xunit;

public class ZoneTests
{
    [Fact]
    public void TwoNearMonstersFadeInTheFightTrackAndNoneBringsTheCalmBack()
    {
        Play play = Play.Haru();
        Assert.Contains("music=FOREST_CALM:1.0 ", play.Screen);
        play.Do("hold w 200");
        Assert.True(MusicManager.Instance.NumberOfMonsters >= 2);
        Assert.Contains("music=FOREST_FIGHT:1.0 ", play.Do("wait 70").Screen);
        play.Do("hold s 150", "wait 70");
        Assert.Equal(0, MusicManager.Instance.NumberOfMonsters);
        Assert.Contains("music=FOREST_CALM:1.0 ", play.Screen);
    }

    [Fact]
    public void TheMusicZoneStartsTheFinalTracksAndShowsTheBossHudWhileInside()
    {
        Play play = Play.Haru().Do("hold a 180", "hold w 500", "hold d 120");
        Assert.Contains("boss=1.00 ", play.Screen);
        Assert.Contains("music=FINAL_CALM:1.0 ", play.Do("wait 80").Screen);
        // Leaving the music zone hides the boss bar but keeps the final track playing.
        play.Do("hold a 120");
        Assert.Contains("boss=hidden ", play.Screen);
        Assert.Contains("music=FINAL_CALM:1.0 ", play.Screen);
    }

    [Fact]
    public void TheCameraZoneMakesItsCameraActiveWhileThePlayerIsInside()
    {
        Play play = Play.Haru().Do("hold d 90", "hold s 60");
        Assert.Contains("camera=CM zone ", play.Screen);
        play.Do("hold w 60");
        Assert.Contains("camera=CM vcam ", play.Screen);
    }
}
