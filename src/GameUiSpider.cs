/*
 * Binds the Spider game screen to static events: while the menu is enabled it mirrors the stock
 * count and score into text fields and opens the win or loss menu. It also shows or hides the
 * score when the scoring setting changes, and reapplies the current card font on any asset change.
 * Every handler added in OnAfterMenuEnabled is removed in OnAfterMenuDisabled, so the two lists
 * must stay paired or a disabled menu keeps reacting.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUISpider : AnimatedMenu
{
    public Text[] StockCounters;
    public Text Score;
    public AnimatedMenu WinScreen;
    public AnimatedMenu LossScreen;
    public Text[] FontsToUpdate;

    protected override void OnAfterMenuEnabled()
    {
        base.OnAfterMenuEnabled();

        SpiderRound.StockCardsAmountChanged += SpiderRound_StockCardsAmountChanged;
        GameRound.OnCurrentScoreChanged += GameRound_OnCurrentScoreChanged;
        GameRound.OnRoundFinished += GameRound_OnRoundFinished;
        AssetsManager.OnAssetChanged += AssetsManager_OnAssetChanged;
        SpiderRound.OnNoMovesLeft += SpiderRound_OnNoMovesLeft;
        SettingsManager.SettingWasChanged += SettingsManager_SettingWasChanged;

        //fit UI
        Score.enabled = SettingsManager.Instance.CurrentSettings.ScoringEnabled;

        // Runs the font handler once by hand so the fields pick up the current card font at enable
        // time; the handler ignores both arguments, so None and an empty name are enough.
        AssetsManager_OnAssetChanged(AssetType.None, string.Empty);
    }

    protected override void OnAfterMenuDisabled()
    {
        base.OnAfterMenuDisabled();

        SpiderRound.StockCardsAmountChanged -= SpiderRound_StockCardsAmountChanged;
        GameRound.OnCurrentScoreChanged -= GameRound_OnCurrentScoreChanged;
        GameRound.OnRoundFinished -= GameRound_OnRoundFinished;
        AssetsManager.OnAssetChanged -= AssetsManager_OnAssetChanged;
        SpiderRound.OnNoMovesLeft -= SpiderRound_OnNoMovesLeft;
        SettingsManager.SettingWasChanged -= SettingsManager_SettingWasChanged;
    }

    private void SpiderRound_StockCardsAmountChanged(int obj)
    {
        // Every counter gets the same number, so several layouts can show the count at once.
        foreach (Text t in StockCounters)
        {
            t.text = obj.ToString();
        }
    }

    private void SpiderRound_OnNoMovesLeft()
    {
        LossScreen.SetMenuActive(true);
    }

    private void GameRound_OnCurrentScoreChanged(int obj)
    {
        Score.text = string.Format("Score: {0}", obj);
    }

    private void GameRound_OnRoundFinished()
    {
        WinScreen.SetMenuActive(true);
    }

    private void SettingsManager_SettingWasChanged(string shortCode)
    {
        if (shortCode == "scoring")
            Score.enabled = SettingsManager.Instance.CurrentSettings.ScoringEnabled;
    }

    private void AssetsManager_OnAssetChanged(AssetType type, string name)
    {
        foreach (Text t in FontsToUpdate)
        {
            t.font = AssetsManager.Instance.GetFontAsset(AssetsManager.Instance.Assets.CurrentCardFont, 0);
        }
    }
}
