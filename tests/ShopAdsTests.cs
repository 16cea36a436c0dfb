/*
 * Exercises the in-app store and interstitial ads through a TestGame driven by text commands, and
 * reads back the rendered screen text, the setting options and the Purchaser's products. Two
 * private static Purchaser fields, the store controller and the extension provider, are reached by
 * reflection. One test clears them before a game starts, and another reads them to replay store
 * initialisation. Ad and round events are captured by subscribing to SupersonicEvents and
 * GameRound for the length of a command list only.
 */
using System.Collections.Generic;
using System.Reflection;
using Play;
using UnityEngine.Purchasing;
using Xunit;

// Store receipts live for the whole test process: each item is paid for in one test only.
public class ShopAdsTests
{
    /// <summary>
    /// Returns the allowed values of the setting with this short code, so tests can see which card
    /// backs or backgrounds a purchase unlocked.
    /// </summary>
    static List<string> Options(string code) => SettingsManager.Instance.GetSettingForShortCode(code).StringValues;

    /// <summary>
    /// Looks up a private static Purchaser field by name, so tests can read or overwrite the store
    /// state that persists across games.
    /// </summary>
    static FieldInfo Store(string name) => typeof(Purchaser).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);

    [Fact]
    public void StoreStartRegistersEveryItemAndFindsRemoveAdsByItsStoreId()
    {
        // Both store fields are cleared before the game is created, so the store starts without a
        // controller kept from an earlier test.
        Store("m_StoreController").SetValue(null, null);
        Store("m_StoreExtensionProvider").SetValue(null, null);
        using var game = new TestGame(Scenes.Spider);
        // Every purchasable item must resolve to a product whose store id equals its short code,
        // while remove_ads is checked to resolve to the different id banner_remove.
        foreach (PurchasableItem item in PurchasesHandler.Instance.GetAllItems())
            Assert.Equal(item.ShortCode, Purchaser.Instance.GetProductByID(item.ShortCode).definition.id);
        Assert.Equal("banner_remove", Purchaser.Instance.GetProductByID("remove_ads").definition.id);
    }

    [Fact]
    public void ShopShowsPricesOrPurchased()
    {
        using var game = new TestGame(Scenes.Spider);
        string screen = game.Do("press play", "press shop");
        Assert.Contains("showing: GameUI, ShopMenu", screen);
        // Each label is checked against the receipt state at run time: a bought product must show
        // Purchased and any other must show the fixed price.
        foreach ((string label, string id) in new[] { ("RemoveAdsPrice", "banner_remove"), ("KittySetPrice", "kitty_set"), ("PuppySetPrice", "puppy_set") })
            Assert.Contains(label + (Purchaser.Instance.GetProductByID(id).hasReceipt ? " Purchased" : " $0.99"), screen);
    }

    [Fact]
    public void UnpaidBuyUnlocksNothingAndRestoreIsUnsupportedOnAndroid()
    {
        using var game = new TestGame(Scenes.Solitaire);
        // No purchase is marked as paid, so the buy is declined; restore is reported as
        // unsupported on the Android platform the game reports.
        string screen = game.Do("press play", "press shop", "press buy puppy_set", "press restore");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'puppy_set', PurchaseFailureReason: PaymentDeclined", screen);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", screen);
        // A declined purchase must leave both unlock lists and the receipt unchanged, and must not
        // raise the apply-theme prompt.
        Assert.DoesNotContain("Puppy", Options("card_back"));
        Assert.DoesNotContain("PuppyBackground", Options("background"));
        Assert.False(Purchaser.Instance.GetProductByID("puppy_set").hasReceipt);
        Assert.DoesNotContain("ApplyThemePrompt", screen);
    }

    [Fact]
    public void PaidCardSetUnlocksAndApplies()
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play", "press shop");
        Assert.DoesNotContain("Kitty", Options("card_back"));
        // Makes the next purchase go through as paid, so the buy below succeeds.
        UnityPurchasing.PayNextPurchaseForTest();
        string screen = game.Do("press buy kitty_set");
        Assert.Contains("ProcessPurchase: PASS. Product: 'kitty_set'", screen);
        Assert.Contains("Kitty", Options("card_back"));
        Assert.Contains("KittyBackground", Options("background"));
        // A paid card set unlocks both its card back and its background, marks its price as
        // Purchased and raises the prompt offering to apply them.
        Assert.Contains("showing: GameUI, ShopMenu, ApplyThemePrompt", screen);
        Assert.Contains("KittySetPrice Purchased", screen);
        // Applying must set the current assets and the card_back setting's selected index, and
        // must redraw the dealt cards; the first card on t1 then shows sprite Kitty 0.
        screen = game.Do("press apply");
        Assert.Equal("Kitty", AssetsManager.Instance.Assets.CurrentCardBack);
        Assert.Equal("KittyBackground", AssetsManager.Instance.Assets.CurrentBackground);
        Assert.Equal("Kitty", Options("card_back")[SettingsManager.Instance.GetSettingForShortCode("card_back").CurrentValueIndex]);
        Assert.Equal("Kitty 0", game.Cards("t1")[0].backImage.sprite.name);
    }

    [Fact]
    public void PaidAdRemovalTurnsAdsOffAndItsReceiptRestoresAtStoreStart()
    {
        // The first game is disposed before the second is created, so the second starts while the
        // banner_remove receipt already exists.
        using (var game = new TestGame(Scenes.Spider))
        {
            game.Do("press play", "press shop");
            UnityPurchasing.PayNextPurchaseForTest();
            string screen = game.Do("press buy banner_remove");
            Assert.Contains("Removed Ads", screen);
            Assert.Contains("RemoveAdsPrice Purchased", screen);
            Assert.DoesNotContain("ApplyThemePrompt", screen);
            // After the shop is closed, a new round raises only the round event and no
            // interstitial opens.
            Assert.Equal(new[] { "round" }, Events(game, "press close", "press new", "press yes"));
        }
        using var next = new TestGame(Scenes.Solitaire);
        Assert.True(SettingsManager.Instance.CurrentSettings.AdsEnabled);
        // A fresh game starts with ads on; replaying OnInitialized with the stored controller,
        // whose product now holds a receipt, must turn them off.
        Purchaser.Instance.OnInitialized((IStoreController)Store("m_StoreController").GetValue(null), (IExtensionProvider)Store("m_StoreExtensionProvider").GetValue(null));
        Assert.False(SettingsManager.Instance.CurrentSettings.AdsEnabled);
    }

    /// <summary>Runs the commands and lists, in order, each ad opening (with the loading panel's state) and each round start.</summary>
    static List<string> Events(TestGame game, params string[] commands)
    {
        var events = new List<string>();
        // Captures the panel's state at the moment the ad opens, not after the commands have
        // finished.
        System.Action open = () => events.Add("ad, loading panel up: " + game.Scene.LoadingPanel.activeSelf);
        System.Action start = () => events.Add("round");
        SupersonicEvents.onInterstitialOpenEvent += open;
        GameRound.OnRoundShouldBeSaved += start;
        // The finally removes both handlers even if a command throws, so they cannot record events
        // in later tests.
        try { game.Do(commands); }
        finally { SupersonicEvents.onInterstitialOpenEvent -= open; GameRound.OnRoundShouldBeSaved -= start; }
        return events;
    }

    [Fact]
    public void InterstitialBeforeEachNewRoundAfterTheFirst()
    {
        using var game = new TestGame(Scenes.Solitaire);
        // The first round after play has no ad, and each later new round or restart is preceded by
        // an interstitial opened while the loading panel is up; the panel is hidden again
        // afterwards.
        Assert.Equal(new[] { "round" }, Events(game, "press play"));
        Assert.Equal(new[] { "ad, loading panel up: True", "round" }, Events(game, "press new", "press yes"));
        Assert.Equal(new[] { "ad, loading panel up: True", "round" }, Events(game, "press restart"));
        Assert.False(game.Scene.LoadingPanel.activeSelf);
    }

    [Fact]
    public void FailedAdLoadStillStartsTheRound()
    {
        using var game = new TestGame(Scenes.Solitaire);
        game.Do("press play");
        // After the interstitial agent is reinitialised with these arguments no ad opens, yet the
        // round still starts, the loading panel is hidden and t7 holds its full deal of seven
        // cards.
        Supersonic.Agent.initInterstitial("", "test");
        Assert.Equal(new[] { "round" }, Events(game, "press new", "press yes"));
        Assert.False(game.Scene.LoadingPanel.activeSelf);
        Assert.Equal(7, game.Cards("t7").Length);
    }

    [Fact]
    public void ResumedRoundStartsWithoutAnAd()
    {
        string prefs;
        string[] board;
        using (var first = new TestGame(Scenes.Spider))
        {
            // The first game plays and quits, which leaves a saved round in its prefs folder; the
            // names of t1's cards are kept for comparison.
            first.Do("press play", "quit");
            prefs = first.PrefsFolder;
            board = System.Array.ConvertAll(first.Cards("t1"), Host.Name);
        }
        using var game = new TestGame(Scenes.Spider, prefs);
        // The private isFirstSession flag is set to false by reflection; playing the resumed round
        // must still raise only the round event and restore t1's cards exactly.
        typeof(GameManager).GetField("isFirstSession", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game.Scene.Manager, false);
        Assert.Equal(new[] { "round" }, Events(game, "press play"));
        Assert.Equal(board, System.Array.ConvertAll(game.Cards("t1"), Host.Name));
    }

    [Fact]
    public void PauseAndResumeReachTheAdAgent()
    {
        using var game = new TestGame(Scenes.Solitaire);
        // Pausing and resuming must each reach the ad agent, which shows as a log line in the
        // screen output.
        Assert.Contains("[ads] paused", game.Do("pause"));
        Assert.Contains("[ads] resumed", game.Do("resume"));
    }
}
