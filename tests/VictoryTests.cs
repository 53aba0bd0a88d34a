/*
 * Plays a whole run: it buys five DAMAGE upgrades, walks to the boss and kills it, then checks the
 * fade and the Victory screen's statistics line built from the stored time.
 */
using UnityEngine;
using Xunit;

public class VictoryTests
{
    [Fact]
    public void TheBossDeathFadesOutAndVictoryShowsTheRunsStatistics()
    {
        Play play = Play.Haru();
        Assert.Contains("fade=0.65 ", play.Screen);
        play.RichAtDamageShop().Do("press v", "press v", "press v", "press v", "press v", "hold a 100", "hold w 560", "hold d 180")
            .Approach("Boss", 1.2f).Do("press space");
        play.Until(() => HudManager.Instance.MonsterKill == 1, 60);
        // Until runs no command, so Screen is refreshed straight from the Host.
        Assert.Contains("boss=0.00 ", play.Screen = play.Host.Screen());
        play.Do("wait 30");
        Assert.InRange(Play.Field<UnityEngine.UI.Image>(HudManager.Instance, "m_fadeInImage").color.a, 0.2f, 0.9f);

        play.Until(() => Engine.Scene == "Victory", 120).Do("wait 1");
        float time = PlayerPrefs.GetFloat("time");
        Assert.InRange(time, 20f, 59f);
        // The second screen line shows the stored seconds truncated to 00:ss, so 34.7 seconds
        // shows as 00:34.
        Assert.Equal($"Time 00:{(int)time:00}  Golds 150  Rewinds 0  Kills 1", play.Screen.Split('\n')[1]);
        Assert.True(play.Do("click Quit").Host.Done);
    }
}
