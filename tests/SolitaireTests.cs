/*
 * Plays Klondike solitaire through TestGame commands (tap, drag and press) and checks pile
 * contents, score, undo, hints and the win. Most tests resume a saved round built from pile
 * descriptions, in which ## marks a face-down card, so a position can be set up directly. In these
 * descriptions piles list cards from bottom to top, and a source such as t4:2 picks up the second
 * card from the top together with everything above it. Scores asserted here include 5 for a
 * tableau move that uncovers a card, 10 per foundation card, minus 15 for a card taken back from a
 * foundation, and minus 100 for recycling the waste.
 */
using System.Linq;
using Play;
using SA.Analytics.Google;
using UnityEngine;
using Xunit;

public class SolitaireTests
{
    /// <summary>
    /// Builds a saved round from the given piles with the given score and presses play to resume
    /// it; the caller owns and disposes the returned game.
    /// </summary>
    static TestGame Resume(int score, params string[] piles)
    {
        var game = new TestGame(Scenes.Solitaire, TestGame.SavedRound(Scenes.Solitaire, TestGame.Deal(Scenes.Solitaire, 4, null, piles), ("Score", score)));
        game.Do("press play");
        return game;
    }

    /// <summary>Every card home but the king of spades, on t1.</summary>
    static TestGame OneCardFromTheEnd()
    {
        // Joins the first count entries of Host.Ranks with the suit letter; giving spades twelve
        // leaves the king, which is placed on t1.
        string Home(string suit, int count) => string.Join(" ", Host.Ranks.Take(count).Select(r => r + suit));
        return Resume(0, "f1: " + Home("C", 13), "f2: " + Home("D", 13), "f3: " + Home("H", 13), "f4: " + Home("S", 12), "t1: KS");
    }

    [Fact]
    public void NewGameAsksFirstAndRestartDealsTheSameCards()
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play");
        // The layout is captured so that the prompt, a declined new game and a restart can each be
        // shown to keep the same cards, while an accepted new game must deal differently.
        string deal = game.Layout();
        Assert.Contains("showing: NewGamePrompt", game.Do("press new"));
        Assert.Equal(deal, game.Layout());
        game.Do("press no", "press restart");
        Assert.Equal(deal, game.Layout());
        game.Do("press new", "press yes");
        Assert.NotEqual(deal, game.Layout());
    }

    [Fact]
    public void DrawThreeFansThreeCardsAndOnlyTheTopTakesInput()
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play", "press settings", "press draw_style", "press done");
        Assert.True(Host.Showing(game.Scene.SettingsChangedPrompt));
        // Keeping the changed draw style deals afresh with draw three, so one tap moves three of
        // the 24 stock cards to the waste and leaves 21.
        game.Do("press keep", "tap stock");
        Card[] waste = game.Cards("waste");
        Assert.Equal(3, waste.Length);
        Assert.Equal(21, game.Pile("stock").GetCurrentNumberOfCards());
        Assert.All(waste, c => Assert.True(c.isFaceUp));
        // Only the top waste card blocks raycasts, so the two fanned cards beneath it cannot be
        // picked up.
        Assert.Equal(new[] { false, false, true }, waste.Select(c => c.GetComponent<CanvasGroup>().blocksRaycasts));
    }

    [Fact]
    public void UndoingTheLastShortDrawOfThreeReturnsOnlyTheCardsItDrew()
    {
        using var game = new TestGame(Scenes.Solitaire, TestGame.SavedRound(Scenes.Solitaire, TestGame.Deal(Scenes.Solitaire, 4, null, "stock: ##2C ##3C ##4C ##5C", "t1: KS"), ("DrawNumber", 3)));
        // The top of the stock is 5C: the first tap draws 5C, 4C and 3C, the second draws only 2C,
        // and undo must return just that card face down.
        game.Do("press play", "tap stock", "tap stock");
        Assert.Equal("5C 4C 3C 2C", game.Names("waste"));
        game.Do("press undo");
        Assert.Equal("5C 4C 3C", game.Names("waste"));
        Assert.Equal("##", game.Names("stock"));
    }

    [Theory]
    [InlineData(130, 30)]
    [InlineData(60, 0)]
    public void RecyclingTheWasteCostsAHundredNeverBelowZeroAndUndoGivesItBack(int score, int afterRecycle)
    {
        using var game = Resume(score, "stock: ##4C ##5C", "t1: KS");
        // Two draws empty the two-card stock, and the third tap turns the waste back into a
        // face-down stock.
        game.Do("tap stock", "tap stock");
        Assert.Equal("5C 4C", game.Names("waste"));
        game.Do("tap stock");
        Assert.Equal(afterRecycle, GameRound.CurrentScore);
        Assert.Equal("## ##", game.Names("stock"));
        game.Do("tap stock");
        Assert.Equal("5C", game.Names("waste"));
        game.Do("press undo", "press undo");
        Assert.Equal(score, GameRound.CurrentScore);
        Assert.Equal("5C 4C", game.Names("waste"));
        Assert.Equal(0, game.Pile("stock").GetCurrentNumberOfCards());
    }

    [Fact]
    public void DragsFollowTheRulesScoreAndUndoPutsEverythingBack()
    {
        using var game = Resume(0, "waste: 6S", "t1: ##5D 7H", "t2: 8S", "t3: 9H", "t4: 3D 2H", "f1: AC 2C 3C 4C", "f2: AH");
        string start = game.Layout();
        // Moving 7H onto 8S uncovers 5D and scores 5.
        game.Do("drag t1 t2");
        Assert.Equal("5D", game.Names("t1"));
        Assert.Equal("8S 7H", game.Names("t2"));
        Assert.Equal(5, GameRound.CurrentScore);
        // Each of these drags breaks a rule (9H onto 7H, 3D onto 5D, 9H onto a club foundation, 6S
        // onto 9H), so each is refused and the score stays 5.
        game.Do("drag t3 t2", "drag t4:2 t1", "drag t3 f1", "drag waste t3");
        Assert.Equal("8S 7H", game.Names("t2"));
        Assert.Equal("3D 2H", game.Names("t4"));
        Assert.Equal("9H", game.Names("t3"));
        Assert.Equal(5, GameRound.CurrentScore);
        game.Do("drag waste t2");
        Assert.Equal("8S 7H 6S", game.Names("t2"));
        Assert.Equal(10, GameRound.CurrentScore);
        game.Do("drag t4 f2");
        Assert.Equal("AH 2H", game.Names("f2"));
        Assert.Equal(20, GameRound.CurrentScore);
        // Taking 4C back from the foundation onto 5D costs 15, which leaves 5 after the earlier
        // 20.
        game.Do("drag f1 t1");
        Assert.Equal("5D 4C", game.Names("t1"));
        Assert.Equal(5, GameRound.CurrentScore);
        for (int i = 0; i < 4; i++)
            game.Do("press undo");
        Assert.Equal(start, game.Layout());
        // The four undos also turn 5D face down again and return the score to 0.
        Assert.Equal("## 7H", game.Names("t1"));
        Assert.Equal("6S", game.Names("waste"));
        Assert.Equal(0, GameRound.CurrentScore);
    }

    [Fact]
    public void ARunMovesAsOneAndItsUndoTakesItBackOntoTheFaceDownCard()
    {
        using var game = Resume(0, "t1: ##4S 9C 8D 7S", "t2: 10H", "t3: 3H");
        // A three-card run moves in one drag and uncovers 4S for 5 points; after 3H goes onto 4S,
        // two undos must put the run back on the face-down card, parented to t1's transform.
        game.Do("drag t1:3 t2");
        Assert.Equal("10H 9C 8D 7S", game.Names("t2"));
        Assert.Equal("4S", game.Names("t1"));
        Assert.Equal(5, GameRound.CurrentScore);
        game.Do("drag t3 t1", "press undo", "press undo");
        Assert.Equal("## 9C 8D 7S", game.Names("t1"));
        Assert.Equal("10H", game.Names("t2"));
        Assert.Equal(0, GameRound.CurrentScore);
        Assert.All(game.Cards("t1"), c => Assert.Equal(game.Pile("t1").transform, c.transform.parent));
    }

    [Fact]
    public void TapSendsACardToTheFirstFoundationThatTakesIt()
    {
        using var game = Resume(0, "waste: 2H", "t1: AH", "t2: 3S", "f2: AS 2S");
        // Each tap sends the card to the first foundation that takes it: AH to the empty f1, 2H
        // onto AH, and 3S onto f2; each move scores 10, and undo takes back the last 10.
        game.Do("tap t1", "tap waste", "tap t2");
        Assert.Equal("AH 2H", game.Names("f1"));
        Assert.Equal("AS 2S 3S", game.Names("f2"));
        Assert.Equal(30, GameRound.CurrentScore);
        game.Do("press undo");
        Assert.Equal("3S", game.Names("t2"));
        Assert.Equal(20, GameRound.CurrentScore);
    }

    [Fact]
    public void AFoundationTakesOnlyTheTopCardOfAPileOneAtATime()
    {
        using var game = Resume(0, "t1: ##9D 2C AH", "f1: AC");
        // Both the drag and the tap of 2C, which has AH above it, are refused.
        game.Do("drag t1:2 f1", "tap t1:2");
        Assert.Equal("AC", game.Names("f1"));
        Assert.Equal("## 2C AH", game.Names("t1"));
    }

    [Fact]
    public void AMoveFromOneFoundationToAnotherScoresNothingAndNeitherDoesItsUndo()
    {
        using var game = Resume(0, "t2: AD", "f1: AC");
        // Tapping AD puts it on f2 for 10; the tap on f2, the drag to f3 and both undos leave the
        // score at 10.
        game.Do("tap t2", "tap f2", "press undo");
        Assert.Equal(10, GameRound.CurrentScore);
        game.Do("drag f2 f3", "press undo");
        Assert.Equal("AD", game.Names("f2"));
        Assert.Equal(10, GameRound.CurrentScore);
    }

    [Fact]
    public void HintPlaysEveryCardTheFoundationsTakeUntilNoneIsLeft()
    {
        using var game = Resume(0, "waste: 3C", "t1: 2C", "t2: AD", "t3: 5C 4C", "t4: 7H", "f1: AC");
        // One press of hint keeps playing until no card fits: 2C, 3C, 4C and 5C go onto f1 and AD
        // goes onto f2, while 7H stays where it is.
        game.Do("press hint");
        Assert.Equal("AC 2C 3C 4C 5C", game.Names("f1"));
        Assert.Equal("AD", game.Names("f2"));
        Assert.Equal("7H", game.Names("t4"));
    }

    [Fact]
    public void TheLastCardHomeWinsTheRound()
    {
        // Analytics hits are counted before the game starts, so only hits sent during this test
        // are searched.
        int hits = Manager.Hits.Count;
        using var game = OneCardFromTheEnd();
        // Wins are read after the round is loaded, so the check is made relative to whatever
        // earlier tests left.
        int won = GameManager.currentStatistics.RoundsWon;
        string screen = game.Do("drag t1 f4");
        Assert.Contains("WinPanel", screen);
        Assert.Contains("CardBlockingPanel", screen);
        Assert.Equal(won + 1, GameManager.currentStatistics.RoundsWon);
        Assert.Contains(Manager.Hits.Skip(hits), h => h.Contains("category=Win"));
        Assert.Contains("achievement SOLITAIRE_DRAW_1_ACHIEVEMENT_ID progress 100", screen);
        // After the win, the card blocking panel takes the input, so dragging the king back is
        // refused.
        Assert.Contains("takes no touch", game.Do("drag f4 t1"));
    }

    [Fact]
    public void AWinThatTheHintPlaysIsAWinWithAHint()
    {
        using var game = OneCardFromTheEnd();
        Assert.Contains("WinPanel", game.Do("press hint"));
        // The hint plays the winning move, so the round counts as won but not as won without a
        // hint.
        Assert.Equal((1, 0), (GameManager.currentStatistics.RoundsWon, GameManager.currentStatistics.RoundsWonWithoutHint));
    }

    [Fact]
    public void TheScoreShowsOnlyWithScoringOnAndFollowsTheDeckSide()
    {
        using var game = Resume(0, "t1: AH");
        // With scoring off the score line is hidden; turning scoring on shows 10 on the left,
        // deck_location moves it to the right, and undo after done drops it to 0.
        Assert.Contains("(not shown: scoring off)", game.Do("tap t1"));
        Assert.Contains("Score: 10 (left)", game.Do("press settings", "press scoring"));
        Assert.Contains("Score: 10 (right)", game.Do("press deck_location"));
        Assert.Contains("Score: 0 (right)", game.Do("press done", "press undo"));
    }
}
