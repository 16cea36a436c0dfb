/*
 * Checks what leaves the game: achievements and leaderboards on the social platform, the Facebook
 * share chain, analytics hits, addresses opened on the device, and the menu stack, animations and
 * drag and drop. Out captures console text while an action runs. Win drives the end-of-round path
 * and returns its log. Held and Steps read achievement state, and NewHits returns the hits sent
 * since a count taken earlier. Most tests take that count, act, then compare only the new hits.
 * SignedOut stands in for a social platform with no signed-in user and counts every call that
 * reaches it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using GooglePlayGames;
using Play;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;
using Hits = SA.Analytics.Google.Manager;

public class ServicesMenusTests
{
    /// <summary>
    /// Sends Console output to a buffer while act runs. The finally puts the old writer back even
    /// when act throws, so later tests still write to the console.
    /// </summary>
    static string Out(Action act)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { act(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    // The win path as the round takes it (SolitaireRound.FinishGame).
    static string Win(TestGame game) => Out(() =>
    {
        // The round must be marked as won before OnRoundFinished(true) runs.
        game.Scene.Manager.GetComponent<GameRound>().DidWinRound = true;
        game.Scene.Manager.OnRoundFinished(true);
    });

    static PlayGamesAchievement Held(string id)
    {
        // The array is read as soon as LoadAchievements returns, so this works only when the
        // platform calls back before returning.
        IAchievement[] held = null;
        Social.LoadAchievements(a => held = a);
        return held.OfType<PlayGamesAchievement>().FirstOrDefault(a => a.id == id);
    }

    /// <summary>
    /// An achievement the platform does not hold counts as 0 steps.
    /// </summary>
    static int Steps(string id) => Held(id)?.currentSteps ?? 0;

    /// <summary>
    /// Hits sent since the count taken earlier.
    /// </summary>
    static string[] NewHits(int from) => Hits.Hits.Skip(from).ToArray();

    [Theory]
    [InlineData(Scenes.Solitaire, "SOLITAIRE_", "DRAW_1", "SOLITAIRE_WINS_500")]
    [InlineData(Scenes.Spider, "SPIDER_", "4_SUITS", "SPIDER_500")]
    public void SignedInWinReachesTheGamesService(string scene, string prefix, string kind, string wins500)
    {
        // Solitaire example: SOLITAIRE_DRAW_1_ACHIEVEMENT_ID, SOLITAIRE_DRAW_1_LEADERBOARD_ID,
        // SOLITAIRE_WINS_500_ACHIEVEMENT_ID and SOLITAIRE_PLAYED_500_ACHIEVEMENT_ID.
        string completed = prefix + kind + "_ACHIEVEMENT_ID", board = prefix + kind + "_LEADERBOARD_ID";
        string wins = wins500 + "_ACHIEVEMENT_ID", played = prefix + "PLAYED_500_ACHIEVEMENT_ID";
        using var game = new TestGame(scene);
        Assert.IsType<PlayGamesPlatform>(Social.Active);
        Assert.True(Social.localUser.authenticated);
        game.Do("press play", "press settings", "press scoring", "press done");
        // Steps are read before the win, so the test checks one more step whatever progress was
        // stored before.
        int winSteps = Steps(wins), playedSteps = Steps(played);
        // This score must show up on the mode's leaderboard.
        GameRound.CurrentScore = 7919;
        Win(game);
        Assert.Equal(100, Held(completed).percentCompleted);
        Assert.Equal(winSteps + 1, Steps(wins));
        Assert.Equal(playedSteps + 1, Steps(played));
        string shown = game.Do("press view-leaderboard", "press continue", "press close-promo", "press menu", "press achievements", "press leaderboard");
        Assert.Contains("achievement " + completed + ": 100%", shown);
        Assert.Matches("leaderboard " + board + ":.* 7919\n", shown);
        // Splitting on the marker gives one more part than it has matches, so a count of 2 means
        // the leaderboard UI opened twice: from the win screen and from the main menu.
        Assert.Equal(2, shown.Split("[social] leaderboard UI").Length - 1);
    }

    /// <summary>
    /// A platform whose user never signs in. Authenticate fails, achievements are empty, and every
    /// report or show call adds to Calls.
    /// </summary>
    sealed class SignedOut : ISocialPlatform, ILocalUser
    {
        public int Calls;
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public string userName => "";
        public void Authenticate(Action<bool> callback) => callback(false);
        public void ReportProgress(string id, double progress, Action<bool> callback) => Calls++;
        public void ReportScore(long score, string board, Action<bool> callback) => Calls++;
        public void LoadAchievements(Action<IAchievement[]> callback) => callback(new IAchievement[0]);
        public void ShowAchievementsUI() => Calls++;
        public void ShowLeaderboardUI() => Calls++;
    }

    [Fact]
    public void NotSignedInSubmissionsOnlyLog()
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play", "press settings", "press scoring", "press done");
        var service = new SignedOut();
        // Swapped in after the game has started, so the win and the leaderboard press see a
        // signed-out user.
        Social.Active = service;
        string log = Win(game) + game.Do("press view-leaderboard");
        Assert.Contains("Could not report progress for achievement SOLITAIRE_DRAW_1_ACHIEVEMENT_ID", log);
        Assert.Contains("Could not report progress on achievement SOLITAIRE_WINS_25_ACHIEVEMENT_ID", log);
        Assert.Contains("Could not submit score to leaderboard SOLITAIRE_DRAW_1_LEADERBOARD_ID", log);
        Assert.Contains("Not authenticated!", log);
        // Every submission must stop at a log line; none may reach the platform.
        Assert.Equal(0, service.Calls);
    }

    /// <summary>
    /// Sets FB's static IsInitialized and IsLoggedIn to false through reflection, so share has to
    /// initialise and log in first.
    /// </summary>
    static void FacebookLoggedOut()
    {
        foreach (string flag in new[] { "IsInitialized", "IsLoggedIn" })
            typeof(FB).GetProperty(flag).SetValue(null, false);
    }

    [Fact]
    public void ShareRunsTheFacebookChainAndSendsTheSocialHit()
    {
        using var game = new TestGame(Scenes.Spider);
        game.Do("press play");
        Win(game);
        FacebookLoggedOut();
        int hits = Hits.Hits.Count;
        string log = game.Do("press share");
        string[] chain = { "Facebook: Setup", "[facebook] initialised", "Facebook: RequestLogin", "Facebook: Logged in", "[facebook] shared https://games.example/spider" };
        // Sorts the steps by where they appear in the log and drops absent ones. The result equals
        // chain only if every step is there and in order.
        Assert.Equal(chain, chain.OrderBy(step => log.IndexOf(step)).Where(step => log.Contains(step)));
        // Exactly one new hit, the share.
        Assert.Equal(new[] { "social action=Share network=Facebook target=" }, NewHits(hits));
    }

    [Fact]
    public void ShareStopsWhenFacebookFailsToInitialise()
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play");
        Win(game);
        FacebookLoggedOut();
        // An empty AppID makes initialisation fail, so the chain must stop before login and send
        // no hit.
        FacebookManager.Instance.AppID = string.Empty;
        int hits = Hits.Hits.Count;
        string log = game.Do("press share");
        Assert.Contains("Facebook: Failed to initialize SDK", log);
        Assert.DoesNotContain("RequestLogin", log);
        Assert.Empty(NewHits(hits));
    }

    [Fact]
    public void GameEventsAndButtonsReachAnalytics()
    {
        // Counted before the game is built, so hits sent during start-up, such as Portrait, are
        // included.
        int hits = Hits.Hits.Count;
        TestGame game = null;
        // Start-up logs the analytics start and the tracking id.
        string start = Out(() => game = new TestGame(Scenes.Spider));
        using (game)
        {
            Assert.Contains("tracking started\n[analytics] tracking id UA-00000000-0", start);
            game.Do("press play", "press hint", "press restart", "press menu", "press extras", "press tutorial", "press rate", "press leaderboard", "back",
                "press settings", "rotate landscape", "press landscape_mode", "press done");
            Win(game);
            game.Do("press bug", "press leaderboard-after-win", "press continue", "press promo");
            // Keeps the second word of each hit; for example, "social action=Share
            // network=Facebook target=" gives "action=Share".
            string[] sent = NewHits(hits).Select(h => h.Split(' ')[1]).ToArray();
            string[] events = { "Portrait", "NewGame", "Hint", "Restart", "MainMenu", "SettingsInGame", "LandscapeStandard", "LandscapeCompact",
                "BugReport", "Extras", "Tutorial", "RateThisApp", "Leaderboard", "ViewLeaderboardAfterWin", "ViewedCrossPromotedApp", "Win" };
            // Each event must appear in some hit; order and any extra hits are not checked.
            Assert.All(events, e => Assert.Contains("category=" + e, sent));
        }
    }

    [Fact]
    public void WinMenuButtonsOpenTheirAddresses()
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play");
        Win(game);
        // Presses the five game buttons and keeps the first output line of each.
        string[] opened = Enumerable.Range(0, 5).Select(i => game.Do("press game " + i).Split('\n')[0]).ToArray();
        Assert.All(opened, line => Assert.StartsWith("[device] open https://play.google.com/store/apps/", line));
        // Each button must open a different store address.
        Assert.Equal(5, opened.Distinct().Count());
        int hits = Hits.Hits.Count;
        Assert.Contains("[device] open http://games.example/support", game.Do("press bug"));
        // The bug button sends exactly one hit.
        Assert.Contains("category=BugReport", NewHits(hits).Single());
    }

    [Fact]
    public void MenusOpenCloseAndBackReturnsToThePreviousMenu()
    {
        using var game = new TestGame(Scenes.Solitaire);
        // Runs a command and checks the end of its screen, which lists the menus showing.
        void Shows(string command, string menus) => Assert.EndsWith("showing: " + menus, game.Do(command).TrimEnd());
        // At start, back leaves the main menu over the game UI.
        Shows("back", "MainMenu, GameUI");
        Shows("press play", "GameUI");
        Shows("press settings", "GameUI, SettingsMenu");
        Shows("back", "GameUI");
        Assert.Same(game.Scene.GameUI, MenuFlowController.CurrentMenu);
        Shows("press menu", "MainMenu, GameUI");
        Shows("back", "GameUI");
        // A second back with nothing stacked keeps the game UI and leaves the stack empty.
        Shows("back", "GameUI");
        Assert.False(MenuFlowController.Instance.HasMenusOnStack());
    }

    [Fact]
    public void BackLeavesTheLastMenuOnTheStackOpen()
    {
        using var game = new TestGame(Scenes.Spider);
        game.Do("press play");
        // The shop is stacked and opened by hand.
        MenuFlowController.Instance.StackMenu(game.Scene.Shop);
        game.Scene.Shop.SetMenuActive(true);
        // When the shop is the only menu on the stack, back leaves it open.
        Assert.Contains("showing: GameUI, ShopMenu\n", game.Do("back"));
        Assert.True(MenuFlowController.Instance.IsLastMenu(game.Scene.Shop));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MenuClosesWithAndWithoutAnAnimator(bool animated)
    {
        using var game = new TestGame(Scenes.Solitaire);
        // The game UI is the menu with an Animator here, and the settings menu the one without.
        AnimatedMenu menu = animated ? game.Scene.GameUI : game.Scene.Settings;
        menu.SetMenuActive(true);
        Assert.True(Host.Showing(menu));
        Assert.Same(menu, MenuFlowController.CurrentMenu);
        menu.SetMenuActive(false);
        Assert.False(Host.Showing(menu));
        Assert.Null(MenuFlowController.CurrentMenu);
        // Closing must leave the Canvas enabled when an Animator closes the menu, and disable it
        // when there is none.
        Assert.Equal(animated, menu.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void PromoShowsAfterTheFirstWinAndTheFourthInARow()
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play");
        // Select is lazy: the four wins run only when ToArray walks the sequence, one after
        // another.
        var shown = Enumerable.Range(1, 4).Select(n =>
        {
            Win(game);
            bool promo = game.Do("press continue").Contains("PromoScreen");
            game.Do("press close-promo", "press newgame");
            return promo;
        });
        // The promo shows after the first win and the fourth win in a row, and not after the
        // second or third.
        Assert.Equal(new[] { true, false, false, true }, shown.ToArray());
    }

    [Fact]
    public void SceneComponentsFollowTheScreenAndTheCardSize()
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play");
        Vector2 portraitCard = game.Scene.Manager.currentCardSize;
        game.Do("rotate landscape");
        Assert.NotEqual(portraitCard, game.Scene.Manager.currentCardSize);
        Map map = game.Host.CurrentMap;
        Assert.All(map.GetComponentsInChildren<MapElement>(), e => Assert.Equal(game.Scene.Manager.currentCardSize, ((RectTransform)e.transform).sizeDelta));
        RectTransform content = map.transform.parent as RectTransform;
        // The map's content is inset 40 on the right.
        Assert.Equal(-40f, content.offsetMax.x);
        Pile t1 = game.Pile("t1");
        // Piles every other pile's card onto t1 so it runs below the screen. A pile with no cards
        // gives null, which is treated as empty.
        t1.SnapCardsInstant(map.Piles.Where(p => p != t1).SelectMany(p => p.GetAllCards() ?? new GameObject[0]).ToArray());
        map.ReportGameViewSize();
        // The lowest point is the top card of t1 in world space, less two card heights.
        float lowest = t1.transform.TransformPoint(t1.GetTopCard().transform.localPosition).y - 2 * t1.GetTopCard().GetComponent<Card>().GetSize().y;
        Assert.True(lowest < 0);
        // The content must stretch from its own position down to that lowest point.
        Assert.Equal(content.localPosition.y - lowest, content.sizeDelta.y, 3);
        var colliders = map.GetComponentsInChildren<PileCollider>();
        // In landscape the pile colliders are not the content height; after turning to portrait,
        // all of them must be.
        Assert.NotEqual(content.rect.height, ((RectTransform)colliders[0].transform).sizeDelta.y);
        game.Do("rotate portrait");
        Assert.All(colliders, c => Assert.Equal(content.rect.height, ((RectTransform)c.transform).sizeDelta.y));
        Assert.All(game.Cards("t7").Concat(game.Cards("t1")), c =>
        {
            // Only the face that matches isFaceUp is active.
            var faces = c.GetComponent<CardRotationController>();
            Assert.Equal(c.isFaceUp, faces.Front.gameObject.activeSelf);
            Assert.NotEqual(c.isFaceUp, faces.Back.gameObject.activeSelf);
        });
    }

    [Fact]
    public void RotateSpinsAroundY()
    {
        // Errors in Update are rethrown, so a failing Rotate fails the test.
        Engine.RethrowErrors = true;
        var spinner = new GameObject("Spinner");
        spinner.AddComponent<Rotate>();
        // After 0.9 s in two frames, forward must point along +x, a quarter turn about Y.
        Engine.RunFrame(0.5f);
        Engine.RunFrame(0.4f);
        Vector3 forward = spinner.transform.forward;
        // No TestGame owns this object, so the scene is unloaded before the asserts.
        Engine.Unload();
        Assert.Equal(1, forward.x, 3);
        Assert.Equal(0, forward.z, 3);
    }

    [Fact]
    public void CardAnimationPlacesCardsInItsSlotsThenShows()
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play");
        var go = new GameObject("CardAnimation");
        go.transform.SetParent(game.Scene.Manager.RootCanvas.transform, false);
        // The Image starts disabled; playing for cards must enable it.
        go.AddComponent<Image>().enabled = false;
        var animation = go.AddComponent<CardAnimation>();
        Transform[] slots = { new GameObject("Slot 1").transform, new GameObject("Slot 2").transform };
        Array.ForEach(slots, slot => slot.SetParent(go.transform, false));
        // Sets the private elements field to the two slots through reflection.
        typeof(CardAnimation).GetField("elements", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(animation, slots);
        int started = 0;
        animation.OnAnimationStarted = new UnityEvent();
        animation.OnAnimationStarted.AddListener(() => started++);
        // With PlayWhenEnabled set, turning the object off and on runs OnEnable, which must set
        // the Show trigger.
        animation.PlayWhenEnabled = true;
        go.SetActive(false);
        go.SetActive(true);
        Animator animator = go.GetComponent<Animator>();
        Assert.Contains("Show", animator.triggers);
        // Triggers are cleared, so the later checks see only new ones.
        animator.triggers.Clear();
        GameObject[] cards = { game.Pile("t1").GetTopCard(), game.Pile("t2").GetTopCard() };
        animation.PlayAnimationForCards(cards);
        // Each card goes into its slot in order, at local position zero.
        Assert.Equal(slots, cards.Select(c => c.transform.parent));
        Assert.True(cards.All(c => c.transform.localPosition == Vector3.zero));
        Assert.True(go.GetComponent<Image>().enabled);
        // The started event fires twice: once on enable and once for PlayAnimationForCards.
        Assert.Equal(2, started);
        // Show is not set at once after PlayAnimationForCards, only after the next frame.
        Assert.DoesNotContain("Show", animator.triggers);
        Engine.RunFrame(0.1f);
        Assert.Contains("Show", animator.triggers);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DropPositionTakesOnlyADraggedStack(bool stack)
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play");
        Map map = game.Host.CurrentMap;
        var t1 = new PileProperties(Card.PileType.tableau, 0);
        // Only cards outside t1, so the ace and king are moved in from other piles.
        Card[] cards = map.GetComponentsInChildren<Card>().Where(c => !c.pileType.Equals(t1)).ToArray();
        Card ace = cards.First(c => c.rank == 0);
        map.MoveCardToPile(ace, t1, moveAny: true);
        if (stack)
            map.MoveCardToPile(cards.First(c => c.rank == Card.Rank.king), t1, moveAny: true);
        var drop = new GameObject("DropPosition").AddComponent<DropPosition>();
        drop.transform.SetParent(map.transform, false);
        var pointer = new PointerEventData { pointerDrag = ace.gameObject };
        ace.OnBeginDrag(pointer);
        drop.OnDrop(pointer);
        // The drop position must take the ace only when it heads a stack.
        Assert.Equal(stack, ace.transform.parent == drop.transform);
        // Ends the drag so it does not stay open.
        ace.OnEndDrag(pointer);
    }
}
