/*
 * Plays Spider through TestGame and checks dealing for one, two or four suits, stock deals, run
 * moves, finished runs going to foundations, hints, undo and the win with its statistics,
 * achievements and leaderboard report. Board prints every pile, so a whole position can be
 * compared before and after a move or an undo. Resume builds a saved round with a score of 500 and
 * the given suit count; each pile is given as text in which * marks a face-down card, and the rest
 * argument is passed through to TestGame.Deal. Scores asserted here start at 500, drop by one per
 * move and per undo, and gain 100 for each finished run.
 */
using System;
using System.Linq;
using GooglePlayGames;
using Play;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class SpiderTests
{
    const string Run12 = "KS QS JS 10S 9S 8S 7S 6S 5S 4S 3S 2S";

    /// <summary>Every card of every pile, bottom to top, face-down ones marked with *.</summary>
    static string Board(TestGame game) => string.Join(" | ", Host.Piles.Select(p => p + ":" + string.Join(" ", game.Cards(p).Select(c => (c.isFaceUp ? "" : "*") + Host.Ranks[(int)c.rank] + "CDHS"[(int)c.suit]))));

    /// <summary>
    /// Every card on the board in Host.Piles order, used to count cards, suits and lit hint
    /// overlays.
    /// </summary>
    static Card[] All(TestGame game) => Host.Piles.SelectMany(game.Cards).ToArray();

    /// <summary>A saved round as the game writes it (see TestGame.Deal), resumed by play.</summary>
    static TestGame Resume(int suits, string rest, params string[] piles)
    {
        // The caller disposes the returned game.
        var game = new TestGame(Scenes.Spider, TestGame.SavedRound(Scenes.Spider, TestGame.Deal(Scenes.Spider, suits, rest, piles), ("Score", 500), ("NumberOfSuits", suits)));
        game.Do("press play");
        return game;
    }

    [Theory]
    [InlineData(2, "keep", 2)]
    [InlineData(1, "reset", 4)]
    public void NewGameDealsWithTheSuitsChosenInTheSettings(int presses, string answer, int suits)
    {
        using var game = new TestGame(Scenes.Spider);
        game.Do("press play", "press settings");
        string first = Board(game);
        for (int i = 0; i < presses; i++)
            game.Do("press number_suits");
        Assert.Contains("showing: SettingsChangedPrompt", game.Do("press done"));
        string screen = game.Do(answer == "keep" ? new[] { "press keep" } : new[] { "press reset", "press done" });
        Assert.EndsWith("showing: GameUI", screen.Trim());
        Assert.Equal(suits, SettingsManager.Instance.CurrentSettings.NumberOfSuits);
        Assert.Equal(answer == "reset", first == Board(game));
        Assert.Equal(104, All(game).Length);
        // The game always holds 104 cards, with each rank and suit pair appearing 8/suits times: 4
        // times with two suits and 2 times with four.
        Assert.All(All(game).GroupBy(c => (c.rank, c.suit)), g => Assert.Equal(8 / suits, g.Count()));
        Assert.Equal(suits, All(game).Select(c => c.suit).Distinct().Count());
        // 50 cards stay in the stock and 54 are dealt, six on each of t1 to t4 and five on each of
        // t5 to t10, with only the last card of each pile face up.
        Assert.Equal(50, game.Cards("stock").Length);
        for (int i = 1; i <= 10; i++)
        {
            Card[] cards = game.Cards("t" + i);
            Assert.Equal(i <= 4 ? 6 : 5, cards.Length);
            Assert.Equal(cards.Select((c, k) => k == cards.Length - 1), cards.Select(c => c.isFaceUp));
        }
        Assert.Equal(500, GameRound.CurrentScore);
        string dealt = Board(game);
        // A move and a deal followed by a restart must bring back the same dealt board and a score
        // of 500.
        game.Do("drag t1 t2", "tap stock", "press restart");
        Assert.Equal(dealt, Board(game));
        Assert.Equal(500, GameRound.CurrentScore);
    }

    [Fact]
    public void TappingTheStockDealsOneFaceUpCardOnEachTableau()
    {
        using var game = new TestGame(Scenes.Spider);
        game.Do("press play");
        // The ten cards at the end of the stock must land in order, one face up on each tableau,
        // and the deal must leave the score unchanged.
        Card[] next = game.Cards("stock").Reverse().Take(10).ToArray();
        string screen = game.Do("tap stock");
        for (int i = 1; i <= 10; i++)
        {
            Assert.Same(next[i - 1], game.Cards("t" + i).Last());
            Assert.True(next[i - 1].isFaceUp);
        }
        Assert.Equal(40, game.Cards("stock").Length);
        Assert.Contains("stock counter 40", screen);
        Assert.Equal(500, GameRound.CurrentScore);
        // Four more taps empty the remaining 40 cards, and a further tap on the empty stock
        // changes nothing.
        screen = game.Do("tap stock", "tap stock", "tap stock", "tap stock");
        Assert.Contains("stock empty", screen);
        Assert.Contains("stock counter 0", screen);
        string board = Board(game);
        game.Do("tap stock");
        Assert.Equal(board, Board(game));
    }

    [Fact]
    public void DragMovesACardOrASameSuitRunOntoTheNextRankOrAnEmptyTableau()
    {
        using var game = Resume(4, "stock", "t1 *5H 9H", "t2 *4C 8S", "t3 *7C JD 10S 9S", "t4 QC", "t5 *2D 10H 9C");
        // With four suits, 8S is refused on QC.
        game.Do("drag t2 t4");
        Assert.Equal("8S", Host.Name(game.Cards("t2").Last()));
        Assert.Equal(500, GameRound.CurrentScore);
        // 8S goes onto 9H across suits at a cost of 1.
        game.Do("drag t2 t1");
        Assert.Equal(new[] { "##", "9H", "8S" }, game.Cards("t1").Select(Host.Name));
        Assert.Equal(new[] { "4C" }, game.Cards("t2").Select(Host.Name));
        Assert.Equal(499, GameRound.CurrentScore);
        string board = Board(game);
        // The mixed runs JD 10S 9S and 10H 9C are both refused on QC, so the board is unchanged.
        game.Do("drag t3:3 t4", "drag t5:2 t4");
        Assert.Equal(board, Board(game));
        // The same-suit pair 10S 9S moves to the empty t6, which makes two moves costing 1 each.
        game.Do("drag t3:2 t6");
        Assert.Equal(new[] { "10S", "9S" }, game.Cards("t6").Select(Host.Name));
        Assert.Equal(new[] { "##", "JD" }, game.Cards("t3").Select(Host.Name));
        Assert.Equal(498, GameRound.CurrentScore);
        Assert.Equal(2, game.Scene.Manager.moves);
    }

    [Fact]
    public void AFinishedRunGoesToTheNextFreeFoundationForAHundredPoints()
    {
        using var game = Resume(1, "stock", "f1 " + Run12 + " AS", "t1 *9S " + Run12, "t2 *3S AS");
        // AS completes K to A of spades on t1; the thirteen cards go to f2 because f1 is taken, 9S
        // and 3S are turned up, and the score becomes 599.
        Assert.Contains("(not shown: scoring off)", game.Do("drag t2 t1"));
        Assert.Equal(13, game.Cards("f2").Length);
        Assert.Equal(new[] { "9S" }, game.Cards("t1").Select(Host.Name));
        Assert.Equal(new[] { "3S" }, game.Cards("t2").Select(Host.Name));
        Assert.Contains("Score: 599 | ", game.Do("press settings", "press scoring", "press done"));
    }

    [Fact]
    public void HintHighlightsEachMoveSourceFirstInTurn()
    {
        using var game = Resume(1, "t3", "t1 9S", "t2 8S", "t3 KS", "t4 JS", "t5 6S", "t6 5S", "t7 3S", "t8 KS", "t9 JS", "t10 3S");
        // Hints cycle through the available moves and wrap round; once t6 is empty, moving the
        // king from t3 into it is offered.
        Assert.Contains("hint: from t2 to t1\n", game.Do("press hint"));
        Assert.Contains("hint: from t6 to t5\n", game.Do("press hint"));
        Assert.Contains("hint: from t2 to t1\n", game.Do("press hint"));
        game.Do("drag t6 t5");
        Assert.Contains("hint: from t2 to t1\n", game.Do("press hint"));
        Assert.Contains("hint: from t3 to t6\n", game.Do("press hint"));
        // Hint, its move made at once, hint again before the first fades: the first goes dark too.
        game.Scene.Manager.HintButton();
        Engine.RunFrame(0.5f);
        Card eight = game.Cards("t2").Last();
        // The drag is made by calling the card's pointer handlers directly, so the move lands
        // while the first hint is still showing.
        var pointer = new PointerEventData { pointerDrag = eight.gameObject };
        eight.OnBeginDrag(pointer);
        game.Cards("t1").Last().GetComponentInChildren<CardDrop>().OnDrop(pointer);
        eight.OnEndDrag(pointer);
        game.Scene.Manager.HintButton();
        game.Host.Settle();
        Assert.Equal("9S 8S", game.Names("t1"));
        Assert.DoesNotContain(All(game), c => c.hintOverlay.enabled);
    }

    [Theory]
    [InlineData("stock")]
    [InlineData("t1")]
    public void HintWithNoMoveOffersTheStockOrRaisesTheNoMovesScreen(string rest)
    {
        // No tableau move is possible here: with rest set to stock the hint points at the stock,
        // and otherwise the no-moves screen is raised.
        using var game = Resume(1, rest, "t1 KS", "t2 JS", "t3 9S", "t4 7S", "t5 5S", "t6 3S", "t7 KS", "t8 JS", "t9 9S", "t10 7S");
        string screen = game.Do("press hint");
        Assert.Equal(rest == "stock", screen.Contains("hint: from stock"));
        Assert.Equal(rest != "stock", screen.Contains("NoMovesScreen"));
    }

    [Fact]
    public void UndoTakesBackAMoveADealAndAMoveThatFinishedARun()
    {
        using var game = Resume(4, "stock", "t1 *9S " + Run12, "t2 *3H AS", "t3 4C 9D 8D", "t4 10S");
        // Each step is undone at once: a move and its undo cost 1 each, a deal is free but its
        // undo costs 1, and undoing a run-finishing move also takes back its 100.
        foreach ((string move, int cost) in new[] { ("drag t3:2 t4", 2), ("tap stock", 1), ("drag t2 t1", 2) })
        {
            string board = Board(game);
            int score = GameRound.CurrentScore;
            game.Do(move);
            Assert.NotEqual(board, Board(game));
            string screen = game.Do("press undo");
            Assert.Equal(board, Board(game));
            Assert.Contains("stock counter " + game.Cards("stock").Length, screen);
            Assert.Equal(score - cost, GameRound.CurrentScore);
        }
    }

    [Fact]
    public void UndoOfADealThatFinishedTwoRunsPutsBackTheDealTheRunsAndTheHiddenCards()
    {
        // The last-listed stock cards go to t1 first, so both aces land on the two runs and finish
        // them in one deal; undo must put back all 26 foundation cards, the dealt cards and the
        // face-down 9S under each run.
        using var game = Resume(1, "t3", "t1 *9S " + Run12, "t2 *9S " + Run12, "t3 8S", "t4 8S", "t5 8S", "t6 8S", "t7 7S", "t8 7S", "t9 7S", "t10 7S", "stock *6S *6S *6S *6S *5S *5S *5S *5S *AS *AS");
        string board = Board(game);
        game.Do("tap stock");
        Assert.Equal(26, game.Cards("f1").Length + game.Cards("f2").Length);
        game.Do("press undo");
        Assert.Equal(board, Board(game));
    }

    [Theory]
    [InlineData(2, 2)]
    [InlineData(4, 0)]
    public void WinningOpensTheWinPanelCountsTheWinAndReportsIt(int suits, int series)
    {
        // Seven complete suits already sit in the foundations, and AS finishes the eighth on t1;
        // the suit letters used match the suit count.
        string[] runs = suits == 2 ? new[] { "S", "S", "S", "H", "H", "H", "H" } : new[] { "C", "C", "D", "D", "H", "H", "S" };
        using var game = Resume(suits, "stock", runs.Select((s, i) => $"f{i + 1} K{s} Q{s} J{s} 10{s} 9{s} 8{s} 7{s} 6{s} 5{s} 4{s} 3{s} 2{s} A{s}").Append("t1 " + Run12).Append("t2 AS").ToArray());
        // The win streak, set to 1 here, must become 2 after the two-suit round and 0 after the
        // four-suit round.
        GameManager.currentStatistics.RoundTypesWinInARow = 1;
        int hits = SA.Analytics.Google.Manager.Hits.Count(h => h.StartsWith("event category=Win "));
        int wins = 0;
        // The wins-25 achievement steps and the Win analytics events are read both before and
        // after, so each check is made relative.
        Social.LoadAchievements(all => wins = all.Where(a => a.id == "SPIDER_WINS_25_ACHIEVEMENT_ID").Sum(a => ((PlayGamesAchievement)a).currentSteps));
        game.Do("press settings", "press scoring", "press done");
        string screen = game.Do("drag t2 t1");
        Assert.EndsWith("showing: WinPanel, GameUI, CardBlockingPanel", screen.Trim());
        Assert.Equal(1, GameManager.currentStatistics.RoundsWon);
        Assert.Equal(series, GameManager.currentStatistics.RoundTypesWinInARow);
        // The achievement id adds the plural S only above one suit, while the leaderboard id
        // always reads SUITS.
        Assert.Contains($"achievement SPIDER_{suits}_SUIT{(suits > 1 ? "S" : "")}_ACHIEVEMENT_ID progress 100", screen);
        Assert.Contains($"score {GameRound.CurrentScore} reported to SPIDER_{suits}_SUITS_LEADERBOARD_ID", screen);
        Social.LoadAchievements(all => Assert.Equal(wins + 1, all.Where(a => a.id == "SPIDER_WINS_25_ACHIEVEMENT_ID").Sum(a => ((PlayGamesAchievement)a).currentSteps)));
        Assert.Equal(hits + 1, SA.Analytics.Google.Manager.Hits.Count(h => h.StartsWith("event category=Win ")));
    }
}
