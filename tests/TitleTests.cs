/*
 * Drives the title menu with clicks and checks several things. New Game plays a sound and fades
 * out before Haru loads with the player at the origin, Quit ends the run, and the Host answers bad
 * commands and bad keys with its help text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
    [Fact]
    public void NewGamePlaysTheSelectSoundFadesOutAndLoadsHaru()
    {
        Play play = new Play().Do("click NewGame", "click NewGame");
        Assert.True(Play.Sounding("select"));
        play.Do("wait 30");
        Assert.InRange(Play.Field<Image>(Object.FindObjectOfType<TitleMenu>(), "m_image").color.a, 0.2f, 0.9f);
        Assert.Equal("Title", Engine.Scene);

        play.Do("wait 60");
        Assert.Equal("Haru", Engine.Scene);
        Assert.Contains("player=(0.00, 0.00, 0.00)", play.Screen);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Play play = new Play().Do("click Quit");
        Assert.True(play.Host.Done);
    }

    [Fact]
    public void AnUnknownCommandIsAnsweredWithTheCommands()
    {
        Assert.Equal(Host.Help, new Play().Host.Run("jump"));
        Assert.Equal(Host.Help, new Play().Host.Run("hold x 3"));
    }
}
