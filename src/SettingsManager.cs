/*
 * Loads the game's option definitions from a JSON text asset and keeps them matched with the live
 * game state. InitSettings runs once, from OnEnable or the first unlock event, and seeds each
 * known setting from CurrentSettings or the asset manager's current assets. Unlock events then add
 * newly available assets as options. ToggleSetting and SetSettingIndex move a setting's selected
 * index, and ChangeSetting applies that choice to the asset manager or CurrentSettings.
 * SettingWasChanged is raised only after the new value is in place.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using SA.Analytics.Google;

public class SettingsManager : SingletonBehaviour<SettingsManager> {

	/// <summary>
	/// Raised with the setting's short code after ToggleSetting or SetSettingIndex has already
	/// applied the new value.
	/// </summary>
	public static System.Action<string> SettingWasChanged;
	[SerializeField]
	public List<Setting> Settings;
    public TextAsset SettingsJSON = null;

	public GameSettings CurrentSettings;

	#region Setting Stuff
	public const string CardStyleCode = "card_style";
	public const string CardBackCode = "card_back";
	public const string CardFontCode = "card_font";
	public const string FontSizeCode = "font_size";
	public const string CardSizeCode = "card_size";
	public const string BackgroundCode = "background";
	public const string LandscapeCode = "landscape_mode";
	public const string NumberOfSuitsCode = "number_suits";
	public const string ScoringCode = "scoring";
	public const string DrawStyle = "draw_style";
	public const string DeckLocation = "deck_location";
	#endregion

	#region Unity Methods
	/// <summary>
	/// The early return makes this run once. Later calls, such as the one from the unlock handler,
	/// keep the already parsed list and any options added to it.
	/// </summary>
	public void InitSettings () {
		if (CurrentSettings != null) {
			return;
		}

		CurrentSettings = new GameSettings ();


		// SettingsJSON must be assigned, since its text is read here without a null check.
		Settings = JsonConvert.DeserializeObject<List<Setting>>(SettingsJSON.text);
        
		// Each lookup is null-checked so short codes absent from the JSON are skipped. Boolean
		// state is passed as 1 or 0 to match the integer option values ChangeSetting reads back.
		if(GetSettingForShortCode(CardSizeCode) != null) {
			GetSettingForShortCode(CardSizeCode).UpdateValue(CurrentSettings.CardSize);
		}

		if(GetSettingForShortCode(CardStyleCode) != null) {
			GetSettingForShortCode(CardStyleCode).UpdateValue(AssetsManager.Instance.Assets.CurrentCardStyle);
		}

		if(GetSettingForShortCode(CardBackCode) != null) {
			GetSettingForShortCode(CardBackCode).UpdateValue(AssetsManager.Instance.Assets.CurrentCardBack);
		}

		if(GetSettingForShortCode(BackgroundCode) != null) {
			GetSettingForShortCode(BackgroundCode).UpdateValue(AssetsManager.Instance.Assets.CurrentBackground);
		}

		if(GetSettingForShortCode(CardFontCode) != null) {
			GetSettingForShortCode(CardFontCode).UpdateValue(AssetsManager.Instance.Assets.CurrentCardFont);
		}

		if(GetSettingForShortCode(FontSizeCode) != null) {
			GetSettingForShortCode(FontSizeCode).UpdateValue(CurrentSettings.FontSize);
		}

		if(GetSettingForShortCode(LandscapeCode) != null) {
			GetSettingForShortCode(LandscapeCode).UpdateValue(CurrentSettings.LandscapeCompact ? 1 : 0);
		}

		if(GetSettingForShortCode(NumberOfSuitsCode) != null) {
			GetSettingForShortCode(NumberOfSuitsCode).UpdateValue(CurrentSettings.NumberOfSuits);
		}

		if(GetSettingForShortCode(DeckLocation) != null) {
			GetSettingForShortCode(DeckLocation).UpdateValue(CurrentSettings.DeckIsRight ? 1 : 0);
		}

		if(GetSettingForShortCode(DrawStyle) != null) {
			GetSettingForShortCode(DrawStyle).UpdateValue(CurrentSettings.DrawNumber);
		}

		if(GetSettingForShortCode(ScoringCode) != null) {
			GetSettingForShortCode(ScoringCode).UpdateValue(CurrentSettings.ScoringEnabled ? 1 : 0);
		}

	}

	/// <summary>
	/// InitSettings runs after subscribing, so an unlock raised later still finds the settings list
	/// built.
	/// </summary>
	void OnEnable() {
		//Listen for assets being unlocked
		AssetsManager.OnAssetUnlocked += AssetsManager_OnAssetUnlocked;

		InitSettings ();
	}

	void OnDisable() {
		//Stop listening for assets being unlocked
		AssetsManager.OnAssetUnlocked -= AssetsManager_OnAssetUnlocked;
	}
	#endregion

	#region AssetManaging
	//Add all the other asset types to the settings
	private void AssetsManager_OnAssetUnlocked (AssetType type, string name) {
		
		// Unlocks can arrive before OnEnable has run, so the list is built on demand.
		if (CurrentSettings == null) {
			InitSettings ();
		}

		switch (type) {
		case AssetType.Background:
			// The asset name serves as both arguments of AddOption.
			GetSettingForShortCode(BackgroundCode).AddOption(name, name);
			break;
		case AssetType.CardFont:
			GetSettingForShortCode(CardFontCode).AddOption(name, name);
			break;
		case AssetType.CardBack:
			GetSettingForShortCode(CardBackCode).AddOption(name, name);
			break;
		case AssetType.CardStyle:
			GetSettingForShortCode(CardStyleCode).AddOption(name, name);
			break;
		default:
			break;
		}
		//If the name is the same as the current background or card back, then update 
		//the settings
		if(name == AssetsManager.Instance.Assets.CurrentCardBack && type == AssetType.CardBack) {
			GetSettingForShortCode(CardBackCode).UpdateValue(AssetsManager.Instance.Assets.CurrentCardBack);
		} else if (name == AssetsManager.Instance.Assets.CurrentBackground && type == AssetType.Background) {
			GetSettingForShortCode(BackgroundCode).UpdateValue(AssetsManager.Instance.Assets.CurrentBackground);		
		}

    }
	#endregion

    public void OnRemoveBanners()
    {
        DisableAds();
        print("Removed Ads");
    }

	#region AdStuff
	void DisableAds() {

		CurrentSettings.AdsEnabled = false;
	}

	/// <summary>
	/// Advances the selection and wraps past the last option. With 3 options, index 2 becomes 3,
	/// which then resets to 0.
	/// </summary>
	public void ToggleSetting(string shortCode) {
		Setting theSetting = GetSettingForShortCode (shortCode);
		theSetting.CurrentValueIndex++;

		if (theSetting.CurrentValueIndex >= theSetting.GetNumberOfOptions ()) {
			theSetting.CurrentValueIndex = 0;
		}

		ChangeSetting (theSetting);

		if(SettingWasChanged != null) {
			SettingWasChanged(shortCode);
		}
	}

	/// <summary>
	/// An index at or beyond the option count falls back to 0 rather than being stored.
	/// </summary>
	public void SetSettingIndex(string shortCode, int index) {
		Setting theSetting = GetSettingForShortCode (shortCode);
		theSetting.CurrentValueIndex = index;

		if (theSetting.CurrentValueIndex >= theSetting.GetNumberOfOptions ()) {
			theSetting.CurrentValueIndex = 0;
		}

		ChangeSetting (theSetting);

		if(SettingWasChanged != null) {
			SettingWasChanged(shortCode);
		}
	}

	/// <summary>
	/// The short code decides which value array is read at CurrentValueIndex. Asset codes read
	/// StringValues, the two size codes read FloatValues, and the rest read IntValues. The integer
	/// tests differ: landscape is on for any value above 0, while deck location and scoring are on
	/// only for exactly 1. A value of 2 therefore turns landscape on but leaves DeckIsRight false.
	/// </summary>
	void ChangeSetting(Setting theSetting) {
		switch (theSetting.ShortCode) {
		case CardStyleCode:
			AssetsManager.Instance.SwitchAsset (AssetType.CardStyle, theSetting.StringValues[theSetting.CurrentValueIndex]);
			break;
		case CardBackCode:
			AssetsManager.Instance.SwitchAsset (AssetType.CardBack, theSetting.StringValues[theSetting.CurrentValueIndex]);
			break;
		case CardFontCode:
			AssetsManager.Instance.SwitchAsset (AssetType.CardFont, theSetting.StringValues[theSetting.CurrentValueIndex]);
			break;
		case BackgroundCode:
			AssetsManager.Instance.SwitchAsset (AssetType.Background, theSetting.StringValues[theSetting.CurrentValueIndex]);
			break;
		case CardSizeCode:
			SettingsManager.Instance.CurrentSettings.CardSize = theSetting.FloatValues [theSetting.CurrentValueIndex];
			break;
		case FontSizeCode:
			SettingsManager.Instance.CurrentSettings.FontSize = theSetting.FloatValues [theSetting.CurrentValueIndex];
			break;
		case LandscapeCode:
			SettingsManager.Instance.CurrentSettings.LandscapeCompact = (theSetting.IntValues[theSetting.CurrentValueIndex] > 0);
			break;
		case NumberOfSuitsCode:
			SettingsManager.Instance.CurrentSettings.NumberOfSuits = theSetting.IntValues [theSetting.CurrentValueIndex];
			break;
		case DrawStyle:
			SettingsManager.Instance.CurrentSettings.DrawNumber = theSetting.IntValues [theSetting.CurrentValueIndex];
			break;
		case DeckLocation:
			SettingsManager.Instance.CurrentSettings.DeckIsRight = theSetting.IntValues [theSetting.CurrentValueIndex] == 1;
			break;
		case ScoringCode:
			SettingsManager.Instance.CurrentSettings.ScoringEnabled = theSetting.IntValues [theSetting.CurrentValueIndex] == 1;
			break;
		default:
			break;
		}
	}

	public Setting GetSettingForShortCode(string code) {
		// Returns the first setting whose ShortCode matches, or null if none does.
		return Settings.Find (x => x.ShortCode == code);
	}
	#endregion
}
