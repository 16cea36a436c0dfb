/*
 * Checks what survives between runs. A TestGame is opened, played and left; a second TestGame is
 * then opened on the first one's PrefsFolder, as the next launch would be. Board turns every pile
 * into a string of card index, face and touch flag, so two games can be compared by string. Saved
 * builds the SavedCard rows for a hand-made saved round. The layout tests turn the screen and
 * check card sizes against the screen divisors. A last test loads a scene by hand to set the erase
 * flag before its first frame.
 */
using System.Linq;
using System.Reflection;
using Play;
using UnityEngine;
using Xunit;

public class SaveSettingsTests
{
    /// <summary>Every pile bottom to top: card index, face up or down, and whether it takes a touch.</summary>
    static string Board(TestGame g) => string.Join("|", Host.Piles.Select(p => p + ":" + string.Join(" ",
        g.Cards(p).Select(c => c.index + (c.isFaceUp ? "u" : "d") + (c.GetComponent<CanvasGroup>().blocksRaycasts ? "*" : "")))));

    /// <summary>
    /// A face-up card with drops enabled at a given pile number and position; only the draggable
    /// flag varies.
    /// </summary>
    static SavedCard Saved(int index, Card.PileType type, int pile, int position, bool draggable) => new SavedCard
    { Index = index, CurrentPile = new PileProperties(type, pile), PositionInPile = position, IsFaceUp = true, IsDraggable = draggable, CardDropEnabled = true };

    /// <summary>
    /// Each scene is left a different way, by quitting or by pausing, and both ways must save the
    /// round.
    /// </summary>
    [Theory]
    [InlineData(Scenes.Solitaire, "quit")]
    [InlineData(Scenes.Spider, "pause")]
    public void LeavingSavesTheRoundAndTheNextStartResumesIt(string scene, string leave)
    {
        string folder, deal, board;
        using (var g = new TestGame(scene))
        {
            folder = g.PrefsFolder;
            // Scoring is switched on before the deal is taken, so the score can be shown after the
            // next start.
            g.Do("press play", "press settings", "press scoring", "press done");
            // The deal is taken before the stock is tapped, so the restart check further down can
            // tell the first deal from the played board.
            deal = Board(g);
            g.Do("tap stock");
            // Moves, time and score are set directly. The check after the next start expects 125 s
            // to show as 2:05.
            g.Scene.Manager.moves = 7;
            g.Scene.Manager.gameTime = 125f;
            GameRound.CurrentScore = 321;
            board = Board(g);
            g.Do(leave);
        }
        // Same prefs folder, so this game reads what the first one stored.
        using (var next = new TestGame(scene, folder))
        {
            string screen = next.Do("press play");
            // Resuming a stored round must not show an interstitial.
            Assert.DoesNotContain("interstitial shown", screen);
            Assert.Equal(board, Board(next));
            Assert.Contains("Score: 321", screen);
            Assert.Contains("moves 7 | time 2:05", screen);
            // Restart must bring back the stored first deal, not a new one.
            next.Do("press restart");
            Assert.Equal(deal, Board(next));
        }
    }

    [Fact]
    public void AWonRoundIsCountedKeptAndNotOfferedAgain()
    {
        // Builds a round one move from a win. Card i goes to foundation i % 4 at position i / 4
        // (for example, card 13 goes to pile 1, position 3). Card 51 is left alone and draggable
        // in t1, so one tap on t1 finishes the round.
        var cards = Enumerable.Range(0, 52).Select(i => i == 51
            ? Saved(51, Card.PileType.tableau, 0, 0, true)
            : Saved(i, Card.PileType.foundation, i % 4, i / 4, false)).ToList();
        string folder = TestGame.SavedRound(Scenes.Solitaire, cards);
        using (var g = new TestGame(Scenes.Solitaire, folder))
        {
            g.Do("press play", "tap t1");
            Assert.True(Host.Showing(g.Scene.WinPanel));
            g.Do("quit");
        }
        using (var g = new TestGame(Scenes.Solitaire, folder))
        {
            GameStatistics s = GameManager.currentStatistics;
            // The won round is counted once in each win tally, and the last round is marked as
            // won.
            Assert.Equal((1, 1, 1, 1, true), (s.RoundsWon, s.RoundsWonInARow, s.RoundsWonWithoutUndo, s.RoundsWonWithoutHint, s.DidWinLastRound));
            g.Do("press play");
            // The won round is not offered again: play starts a fresh deal with 24 cards in the
            // stock.
            Assert.Equal(24, g.Pile("stock").GetCurrentNumberOfCards());
            // New plus yes gives up the fresh round. After the next start, two rounds have been
            // played, one won, and the streak is back to 0.
            g.Do("press new", "press yes", "quit");
        }
        using (var g = new TestGame(Scenes.Solitaire, folder))
        {
            GameStatistics s = GameManager.currentStatistics;
            Assert.Equal((2, 1, 0, false), (s.RoundsPlayed, s.RoundsWon, s.RoundsWonInARow, s.DidWinLastRound));
        }
    }

    /// <summary>
    /// Runs both ways, so each scene's settings are checked once as the scene that sets them and
    /// once as the scene that reads the other's folder.
    /// </summary>
    [Theory]
    [InlineData(Scenes.Solitaire, Scenes.Spider)]
    [InlineData(Scenes.Spider, Scenes.Solitaire)]
    public void EverySettingTogglesTakesEffectShowsAndIsKept(string scene, string otherScene)
    {
        string folder;
        Vector2 size;
        using (var g = new TestGame(scene))
        {
            folder = g.PrefsFolder;
            g.Do("press play", "press settings");
            size = g.Scene.Manager.currentCardSize;
            // Presses every setting's short code once. ToList copies the settings first, so
            // pressing cannot change the list being walked.
            foreach (Setting setting in SettingsManager.Instance.Settings.ToList())
                g.Do("press " + setting.ShortCode);
            AssertToggled(g, size);
            // One press of each setting leaves (1, 1) for DrawNumber and NumberOfSuits in Spider,
            // and (3, 4) in Solitaire.
            Assert.Equal(scene == Scenes.Spider ? (1, 1) : (3, 4), (SettingsManager.Instance.CurrentSettings.DrawNumber, SettingsManager.Instance.CurrentSettings.NumberOfSuits));
            // Keep answers the settings prompt before quitting, and quitting stores the toggled
            // settings.
            g.Do("press done", "press keep", "quit");
        }
        using (var g = new TestGame(scene, folder))
        {
            g.Do("press play", "press settings");
            // After the next start, every toggled setting must still hold.
            AssertToggled(g, size);
            g.Do("press done");
        }
        using (var other = new TestGame(otherScene, folder))
            Assert.Equal("Blue", AssetsManager.Instance.Assets.CurrentCardBack);
    }

    /// <summary>
    /// Checks every toggled setting on the top card of t1 and on the scene: back and felt sprites,
    /// overlay off, Cochin font, a wider card than before, the scoring and landscape flags, and at
    /// least one score text enabled.
    /// </summary>
    static void AssertToggled(TestGame g, Vector2 size)
    {
        GameSettings now = SettingsManager.Instance.CurrentSettings;
        Card card = g.Cards("t1").Last();
        RectTransform rect = (RectTransform)card.transform;
        Assert.Equal("Red 0", card.backImage.sprite.name);
        Assert.Equal("GreenFelt 0", AssetsManager.Instance.FieldBackgroundObject.sprite.name);
        Assert.False(card.styleOverlay.enabled);
        Assert.Equal(CONSTANTS.FONT_COCHIN, card.rankLabel.font.name);
        Assert.True(rect.sizeDelta.x > size.x);
        // The rank label is 30 % of the card height. With a 182 px card, that is 54.6 px.
        Assert.Equal(rect.sizeDelta.y * 0.3f, card.rankLabel.rectTransform.sizeDelta.y, 3);
        Assert.True(now.LandscapeCompact && now.ScoringEnabled);
        Assert.Contains(g.Scene.Scores, t => t.enabled);
        // Only Solitaire has the deck-side setting, and it shows a second score text.
        if (g.Scene.Name == Scenes.Solitaire)
            Assert.True(now.DeckIsRight && g.Scene.Scores[1].enabled);
        // Each setting row must show its setting's current option. Rows whose name is not a short
        // code give null and are skipped.
        foreach (SettingUI row in g.Scene.Settings.GetComponentsInChildren<SettingUI>())
        {
            Setting setting = SettingsManager.Instance.GetSettingForShortCode(row.SettingName);
            if (setting != null)
                Assert.Equal(setting.Options[setting.CurrentValueIndex], row.Option.text.Trim());
        }
    }

    [Fact]
    public void SpiderSettingsMenuStopsTheClockWhileOpen()
    {
        using var g = new TestGame(Scenes.Spider);
        g.Do("press play", "press settings");
        float time = g.Scene.Manager.gameTime;
        Engine.RunFrame(5f);
        Assert.Equal(time, g.Scene.Manager.gameTime);
        g.Do("press done");
        time = g.Scene.Manager.gameTime;
        Engine.RunFrame(5f);
        Assert.Equal(time + 5f, g.Scene.Manager.gameTime, 3);
    }

    /// <summary>Card width: the screen width over the scene's divisor, cut to whole pixels, times the card size setting.</summary>
    [Theory]
    [InlineData(Scenes.Solitaire, 1080 / 8.25f, 1880 / 12f)]
    [InlineData(Scenes.Spider, 1080 / 10f, 1880 / 10.5f)]
    public void RotatingResizesAndRelaysTheCardsAndCompactLandscapeUsesTheCompactMap(string scene, float portrait, float landscape)
    {
        using var g = new TestGame(scene);
        g.Do("press play", "tap stock");
        string board = Board(g);
        GameManager manager = g.Scene.Manager;
        void AssertLayout(float width, int map)
        {
            // Example: Solitaire portrait 1080 / 8.25 = 130.9, cut to 130, times CardSize. At a
            // CardSize of 1 this gives 130 × 182, since 130 × 1.4 = 182.
            float w = (int)width * SettingsManager.Instance.CurrentSettings.CardSize;
            var expected = new Vector2(w, (int)(w * 1.4f));
            Assert.Equal(expected, manager.currentCardSize);
            Assert.All(manager.maps[map].GetComponentsInChildren<Card>(), c => Assert.Equal(expected, ((RectTransform)c.transform).sizeDelta));
            // The parent of t1 is sized like a card too.
            Assert.Equal(expected, ((RectTransform)g.Pile("t1").transform.parent).sizeDelta);
            // Every card must still be under the map, 104 in Spider and 52 in Solitaire, and the
            // board string unchanged.
            Assert.Equal(scene == Scenes.Spider ? 104 : 52, manager.maps[map].GetComponentsInChildren<Card>().Length);
            Assert.Equal(board, Board(g));
        }
        g.Do("rotate landscape");
        AssertLayout(landscape, 0);
        // Compact landscape switches to map 1, with a divisor of 11 (1880 / 11 = 170.9, cut to
        // 170).
        g.Do("press settings", "press landscape_mode", "press done");
        AssertLayout(1880 / 11f, 1);
        g.Do("rotate portrait");
        AssertLayout(portrait, 0);
        // Turning to the other landscape side keeps the compact map.
        g.Do("rotate right");
        AssertLayout(1880 / 11f, 1);
        if (scene == Scenes.Solitaire)
        {
            var map = (SolitaireMap)manager.maps[1];
            // Moving the deck to the right reorders the map's children, so the draw piles come
            // before the stock.
            string screen = g.Do("press settings", "press scoring", "press deck_location", "press done");
            Assert.Contains("(right)", screen);
            Assert.Equal(1, map.stockDrawPiles.transform.GetSiblingIndex());
            Assert.Equal(2, map.stockPile.transform.GetSiblingIndex());
        }
        g.Do("rotate portrait");
    }

    [Fact]
    public void EraseDataOnStartWipesTheStoredData()
    {
        string folder;
        using (var g = new TestGame(Scenes.Spider))
        {
            folder = g.PrefsFolder;
            g.Do("press play", "press settings", "press scoring", "press done", "press new", "press yes", "quit");
        }
        var parts = new SceneParts { Name = Scenes.Spider };
        MethodInfo build = typeof(Scenes).GetMethod("Build", BindingFlags.NonPublic | BindingFlags.Static);
        Engine.LoadScene(Scenes.Spider, () => { build.Invoke(null, new object[] { parts }); parts.Manager.ERASE_DATA_0N_START = true; });
        Engine.RunFrame(0.1f);
        // The first frame must clear the statistics, the settings and the stored cards.
        Assert.Equal(0, GameManager.currentStatistics.RoundsPlayed);
        Assert.False(SettingsManager.Instance.CurrentSettings.ScoringEnabled);
        Assert.False(PlayerPrefs.HasKey("CardsInfo"));
        // No TestGame owns this scene, so it is unloaded here.
        Engine.Unload();
    }
}
