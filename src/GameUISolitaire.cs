/*
 * Shows the running score in the game menu and keeps it matched to the settings and the chosen
 * font. Handlers for score, asset and setting events are hooked only while the menu is enabled and
 * are removed on disable, so a hidden menu stops reacting.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUISolitaire : AnimatedMenu
{
	public Text ScoreLeft;
	public Text ScoreRight;
	public AnimatedMenu WinScreen;
	public Text[] FontsToUpdate;
	
	protected override void OnAfterMenuEnabled ()
	{
		base.OnAfterMenuEnabled ();
		
		GameRound.OnCurrentScoreChanged += GameRound_OnCurrentScoreChanged;
		AssetsManager.OnAssetChanged += AssetsManager_OnAssetChanged;
		SettingsManager.SettingWasChanged += SettingsManager_SettingWasChanged;
		
		// Settings may have changed while unsubscribed, so visibility is synced on every enable.
		ToggleScoreTexts();
	}
	
	protected override void OnAfterMenuDisabled ()
	{
		base.OnAfterMenuDisabled ();
		
		GameRound.OnCurrentScoreChanged -= GameRound_OnCurrentScoreChanged;
		AssetsManager.OnAssetChanged -= AssetsManager_OnAssetChanged;
		SettingsManager.SettingWasChanged -= SettingsManager_SettingWasChanged;
		
	}
	
	private void GameRound_OnCurrentScoreChanged (int obj)
	{
		// Both texts get the same value; ToggleScoreTexts decides which one shows.
		ScoreLeft.text = string.Format("Score: {0}", obj);
		ScoreRight.text = string.Format("Score: {0}", obj);
	}
	
	void AssetsManager_OnAssetChanged (AssetType type, string name)
	{
		// Any asset change resets every listed text to the current card font, whatever the asset
		// type.
		foreach(Text text in FontsToUpdate)
		{
			text.font = AssetsManager.Instance.GetFontAsset(AssetsManager.Instance.Assets.CurrentCardFont);
		}
	}
	
	void SettingsManager_SettingWasChanged (string setting)
	{
		// Other settings do not affect the score labels.
		if(setting == "scoring" || setting == "deck_location")
		{
			ToggleScoreTexts();
		}
	}
	
	void ToggleScoreTexts ()
	{
		// At most one label shows, on the side away from the deck, and neither shows when scoring
		// is off.
		ScoreLeft.enabled = SettingsManager.Instance.CurrentSettings.ScoringEnabled && !SettingsManager.Instance.CurrentSettings.DeckIsRight;
		ScoreRight.enabled = SettingsManager.Instance.CurrentSettings.ScoringEnabled && SettingsManager.Instance.CurrentSettings.DeckIsRight;
	}
}
