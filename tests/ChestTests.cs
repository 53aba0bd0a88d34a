/*
 * Walks the player from the Haru start to the chest and checks, through Play's screen text and
 * scene objects, that V opens it once for 100 coins with a sound, an animation, a final texture
 * and coin particles. It also checks that backing off from the closed chest hides the popup and
 * leaves it still openable.
 */
using UnityEngine;
using Xunit;

public class ChestTests
{
    [Fact]
    public void VOpensTheChestOnceForItsLoot()
    {
        Play play = Play.Haru().Do("hold w 50");
        Assert.Contains("popup=popup_chest", play.Screen);

        play.Do("press v");
        Assert.Contains("coins=100 popup=hidden", play.Screen);
        Assert.True(Play.Sounding("coin"));
        Assert.Equal("chestOpen", Play.Named("ChestSprite").GetComponent<Animator>().state);
        play.Do("wait 20");
        Assert.Equal("chest3", Play.Named("ChestSprite").GetComponent<Renderer>().material.GetTexture("_BaseMap").name);
        Assert.Equal(50, Play.Named("ChestCoins").GetComponent<ParticleSystem>().particleCount);

        // The chest is already open here, so the total must stay at 100.
        play.Do("press v");
        Assert.Contains("coins=100 ", play.Screen);
        Assert.Contains("chest Chest open", play.Screen);
    }

    [Fact]
    public void LeavingAClosedChestHidesThePopup()
    {
        Play play = Play.Haru().Do("hold w 50", "hold s 20");
        Assert.Contains("coins=0 popup=hidden", play.Screen);
        play.Do("hold w 25", "press v");
        Assert.Contains("coins=100 ", play.Screen);
    }
}
