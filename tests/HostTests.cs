/*
 * Plays whole scenes through TestGame, whose Do method takes text commands such as "press play",
 * "tap stock" or "drag t5 t3" and returns the screen text. The tests check the first deal, which
 * presses, taps and drags reach the game, and the game clock. Each test owns its TestGame in a
 * using declaration, so it is disposed when the test ends. Rounds that must start from a set
 * layout are built with TestGame.Deal and TestGame.SavedRound before the game is made.
 */
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void SolitaireStartsAndPlayDealsARound()
    {
        using var game = new TestGame(Scenes.Solitaire);
        string screen = game.Do("press play");
        // Klondike puts 1+2+…+7 = 28 cards on the tableau, so 52 − 28 = 24 must stay in the stock.
        Assert.Equal(24, game.Pile("stock").GetCurrentNumberOfCards());
        for (int i = 1; i <= 7; i++)
        {
            Card[] cards = game.Cards("t" + i);
            Assert.Equal(i, cards.Length);
            // In each column only the last card is face up and all cards under it are face down.
            Assert.True(cards[i - 1].isFaceUp);
            Assert.All(cards.Take(i - 1), c => Assert.False(c.isFaceUp));
        }
        Assert.Contains("Score: 0", screen);
        Assert.Contains("showing: GameUI", screen);
    }

    [Fact]
    public void SpiderStartsAndPlayDealsARound()
    {
        using var game = new TestGame(Scenes.Spider);
        string screen = game.Do("press play");
        // Two decks make 104 cards: 54 dealt to the ten columns plus 50 left in the stock.
        Assert.Equal(50, game.Pile("stock").GetCurrentNumberOfCards());
        Assert.Equal(54, Enumerable.Range(1, 10).Sum(i => game.Cards("t" + i).Length));
        Assert.Equal(10, Enumerable.Range(1, 10).Count(i => game.Cards("t" + i).Last().isFaceUp));
        Assert.Contains("stock counter 50", screen);
    }

    [Fact]
    public void APressOnAButtonThatIsNotShowingChangesNothing()
    {
        using var game = new TestGame(Scenes.Solitaire);
        // Presses on buttons that are not on screen must do nothing: apply reports that it is not
        // showing, and share produces no "shared" line.
        Assert.Contains("The apply button is not showing.", game.Do("press apply"));
        Assert.DoesNotContain("shared", game.Do("press share"));
        // With no settings menu open, draw_style is pressed and DrawNumber must still be 1.
        game.Do("press play", "press draw_style");
        Assert.Equal(1, SettingsManager.Instance.CurrentSettings.DrawNumber);
        game.Do("press settings", "press draw_style", "press done");
        string deal = game.Layout();
        // After the settings change, yes leaves the prompt and both menus showing. The layout must
        // still equal the deal taken before.
        Assert.EndsWith("showing: SettingsChangedPrompt, GameUI, SettingsMenu", game.Do("press yes").TrimEnd());
        Assert.Equal(deal, game.Layout());
        Assert.EndsWith("showing: GameUI", game.Do("press reset", "press shop", "press done").TrimEnd());
    }

    [Fact]
    public void TouchReachesNoCardUnderAMenuAndOnlyTheTopOfASquaredPile()
    {
        // Solitaire is restored from a saved round holding a stock, a foundation with three clubs
        // and a single 3D in t1.
        using var game = new TestGame(Scenes.Solitaire, TestGame.SavedRound(Scenes.Solitaire, TestGame.Deal(Scenes.Solitaire, 4, "stock", "f1 AC 2C 3C", "t1 3D")));
        // While the settings menu is open, these taps must reach no card. The waste stays empty
        // and t1 keeps its 3D.
        game.Do("press play", "press settings", "tap stock", "tap t1");
        Assert.Empty(game.Cards("waste"));
        Assert.Equal("3D", game.Names("t1"));
        // Dragging from the second card of the squared foundation is refused, because only its top
        // card takes a touch.
        Assert.Contains("takes no touch", game.Do("press done", "drag f1:2 t1"));
        Assert.Equal("AC 2C 3C", game.Names("f1"));
    }

    [Fact]
    public void ADragOnACardThatTakesNoTouchGoesToThePileUnderIt()
    {
        // Spider with four suits, restored from a saved round built from these columns.
        using var game = new TestGame(Scenes.Spider, TestGame.SavedRound(Scenes.Spider, TestGame.Deal(Scenes.Spider, 4, "stock", "t3 *7C 10H", "t4 10D", "t5 9C"), ("NumberOfSuits", 4)));
        // The three drags must end with the 9C on the 10D in t4, and t3 showing as "## 10H".
        game.Do("press play", "drag t5 t3", "drag t3:2 t4", "drag stock t3");
        Assert.Equal("10D 9C", game.Names("t4"));
        Assert.Equal("## 10H", game.Names("t3"));
    }

    [Fact]
    public void TimeSpentPausedDoesNotReachTheClock()
    {
        using var game = new TestGame(Scenes.Spider);
        // Pausing must stop gameTime: a 4 s frame while paused adds 0.
        game.Do("press play", "pause");
        float start = game.Scene.Manager.gameTime;
        float FourSeconds()
        {
            Engine.RunFrame(4f);
            return game.Scene.Manager.gameTime - start;
        }
        Assert.Equal(0f, FourSeconds());
        Engine.SendApplicationMessage("OnApplicationPause", false);
        // After the resume message, the first 4 s frame adds only Time.maximumDeltaTime. The next
        // frame adds the full 4 s. Both checks use three decimal places.
        Assert.Equal(Time.maximumDeltaTime, FourSeconds(), 3);
        Assert.Equal(Time.maximumDeltaTime + 4f, FourSeconds(), 3);
    }
}
