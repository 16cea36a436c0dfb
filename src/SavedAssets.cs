/*
 * Stores the chosen card back, font, style and background in PlayerPrefs, along with the unlocked
 * back and background lists. Save writes the four names as plain strings and the two lists as
 * JSON. Load reads them back and uses a fixed default for any name that is missing or empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

//This object holds the asset settings that should be saved when the app terminates.
public class SavedAssets : SaveableObject 
{
	public string CurrentCardBack, CurrentCardFont, CurrentCardStyle, CurrentBackground;
	public List<string> UnlockedBacks, UnlockedBackgrounds;

	public override void Save ()
	{
		// Load reads the values back under these same keys, so renaming a key on only one side
		// loses the saved value.
		PlayerPrefs.SetString("CardBack", CurrentCardBack);
		PlayerPrefs.SetString("CardStyle", CurrentCardStyle);
		PlayerPrefs.SetString("CardFont", CurrentCardFont);
		PlayerPrefs.SetString("Background", CurrentBackground);
		
		PlayerPrefs.SetString("UnlockedBacks", JsonConvert.SerializeObject(UnlockedBacks));
		PlayerPrefs.SetString("UnlockedBackgrounds", JsonConvert.SerializeObject(UnlockedBackgrounds));
	}

	public override void Load ()
	{		
		string tempCardBack, tempCardStyle, tempCardFont, tempBg;
		
		tempCardBack = PlayerPrefs.GetString("CardBack");
		tempCardStyle = PlayerPrefs.GetString("CardStyle");
		tempCardFont = PlayerPrefs.GetString("CardFont");
		tempBg = PlayerPrefs.GetString("Background");
		
		//Initialize our fields. Use the default ones if not saved.
		
		CurrentCardBack = string.IsNullOrEmpty(tempCardBack) ? "Blue" : tempCardBack;
		// A default replaces only a missing or empty value; a saved name that matches no asset is
		// kept as it is.
		CurrentCardFont = string.IsNullOrEmpty(tempCardFont) ? "Helvetica" : tempCardFont;
		CurrentBackground = string.IsNullOrEmpty(tempBg) ? "BlueFeltRoyal" : tempBg;
		CurrentCardStyle = string.IsNullOrEmpty(tempCardStyle) ? "New" : tempCardStyle;
		
		// An unsaved key reads as an empty string, which Json.NET turns into a null list rather
		// than an empty one.
		UnlockedBacks = JsonConvert.DeserializeObject<List<string>>(PlayerPrefs.GetString("UnlockedBacks"));
		UnlockedBackgrounds = JsonConvert.DeserializeObject<List<string>>(PlayerPrefs.GetString("UnlockedBackgrounds"));
	}
}
