using System.Linq;
using Play;
using Xunit;

public class HostTests
{
    [Fact]
    public void SolitaireStartsAndPlayDealsARound()
    {
        using var game = new TestGame(Scenes.Solitaire);
        string screen = game.Do("press play");
        Assert.Equal(24, game.Pile("stock").GetCurrentNumberOfCards());
        for (int i = 1; i <= 7; i++)
        {
            Card[] cards = game.Cards("t" + i);
            Assert.Equal(i, cards.Length);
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
        Assert.Equal(50, game.Pile("stock").GetCurrentNumberOfCards());
        Assert.Equal(54, Enumerable.Range(1, 10).Sum(i => game.Cards("t" + i).Length));
        Assert.Equal(10, Enumerable.Range(1, 10).Count(i => game.Cards("t" + i).Last().isFaceUp));
        Assert.Contains("stock counter 50", screen);
    }

}
