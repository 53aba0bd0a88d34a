/*
 * Walks to the Haru shops, using Play.RichAtDamageShop to arrive with the chest's 100 coins. It
 * checks the refusal when coins are short, each upgrade's effect on the player's bonuses, and the
 * limit after which that shop drops out of the screen text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void WithoutEnoughCoinsVShowsTheCantBuyPopupForASecond()
    {
        Play play = Play.Haru().Do("hold a 90", "hold s 60");
        Assert.Contains("shop DAMAGE price=10 shown", play.Screen);
        play.Do("press v");
        Assert.Contains("coins=0 popup=popup_denied", play.Screen);
        Assert.Equal(0f, Player.AttackBonus);
        play.Do("wait 62");
        Assert.Contains("popup=hidden", play.Screen);
    }

    [Fact]
    public void DamageAddsOneAndIsGoneAfterFive()
    {
        Play play = Play.Haru().RichAtDamageShop();
        for (int i = 1; i <= 5; i++)
        {
            // Each buy costs 10 and adds one, so the third buy leaves a bonus of 3 and 70 coins;
            // after five, with 50 left, V buys nothing.
            play.Do("press v");
            Assert.Equal(i, Player.AttackBonus);
            Assert.Contains($"coins={100 - 10 * i} ", play.Screen);
        }
        Assert.DoesNotContain("shop DAMAGE", play.Screen);
        play.Do("press v");
        Assert.Contains("coins=50 ", play.Screen);
    }

    [Fact]
    public void SpeedAddsATenthAndIsGoneAfterThree()
    {
        // Two SPEED buys at 15 each leave 70 coins and a 0.2 bonus; the third leaves 55 and
        // removes the shop.
        Play play = Play.Haru().RichAtDamageShop().Do("hold w 45", "press v", "press v");
        Assert.Equal(0.2f, Player.AttackSpeedBonus, 3);
        Assert.Contains("shop SPEED price=15 shown", play.Screen);
        play.Do("press v");
        Assert.Contains("coins=55 ", play.Screen);
        Assert.DoesNotContain("shop SPEED", play.Screen);
        play.Do("press space");
        Assert.Equal(0.3f, Play.Named("Sword").GetComponent<Sword>().AttackDuration, 3);
    }

    [Fact]
    public void DashUnlocksDashAndTheShopIsGone()
    {
        Play play = Play.Haru().RichAtDamageShop().Do("hold w 90", "press v");
        Assert.True(Player.CanDash);
        // DASH costs 40, which takes the 100 coins down to 60.
        Assert.Contains("coins=60 ", play.Screen);
        Assert.DoesNotContain("shop DASH", play.Screen);
    }

    private static CharController Player => Play.Player;
}
