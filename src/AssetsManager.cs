using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Newtonsoft.Json;

//This is the main asset manager class. It maintains all assets and handles all transitions between asset sets.
public class AssetsManager : SingletonBehaviour<AssetsManager>
{

	#region Interface
	//Delegate function to handle asset changes
	public delegate void AssetChanged (AssetType type, string name);
	public static event AssetChanged OnAssetChanged;
	
	public static event AssetChanged OnAssetUnlocked;

	public SavedAssets Assets;

	#endregion

	#region Assets array fields
	//Array of named assets. These are defined in order in the editor.
	[Header("Assets")]
	[SerializeField] NamedImageAssetSet[] CardBacks;
	[SerializeField] NamedFontAssetSet[] CardFonts;
	[SerializeField] NamedImageAssetSet[] CardStyles;
	[SerializeField] NamedImageAssetSet[] CardFrontPieces;
	[SerializeField] NamedImageAssetSet[] Backgrounds;
	[SerializeField] NamedImageAssetSet[] OtherAssets;
	
	[SerializeField] NamedSoundAssetSet[] SoundEffects;
	#endregion

	#region Misc. Assets

	/// <summary>
	/// Card Set resource.
	/// </summary>
	[SerializeField] TextAsset CardSetsResource;

	public Image FieldBackgroundObject;

	#endregion

	private CardSetSettings[] CardSets;

	void Awake()
	{
		//If these aren't set up, set them up. If we're using the debug fields we'll already have it set up.
		if (Assets == null)
			Init();
	}

	/// <summary>
	/// Order matters: current assets are applied first, then card sets are read, everything is
	/// unlocked, and purchase-gated sets are locked again last.
	/// </summary>
	void Init()
	{
		Assets = new SavedAssets();

		UpdateCurrentAssets ();

		InitCardSets ();

		// Every back and background in the editor arrays becomes unlocked, including ones that
		// belong to sets not yet bought.
		UnlockAllAssets ();

		//The following is a fail safe in the event that the player has the asset unlocked through some means but 
		//they don't currently own the card set in question. It locks these assets again.
		foreach (CardSetSettings c in CardSets) {
			// Sets with no purchase code are always free; for any other set, a missing purchase
			// takes its back and background out of the unlock lists.
			if (!string.IsNullOrEmpty(c.PurchaseShortCode) && !PurchasesHandler.Instance.ItemIsPurchased(PurchasesHandler.Instance.GetItemByID(c.PurchaseShortCode))) {
				Assets.UnlockedBacks.Remove(c.TheCard.CardBack);
				Assets.UnlockedBackgrounds.Remove(c.Background);
			}
			// This runs inside the loop, once per card set.
			Assets.UnlockedBackgrounds.TrimExcess();
			Assets.UnlockedBacks.TrimExcess();
		}
	}

	void UnlockAllAssets()
	{
		if (Assets.UnlockedBacks == null)
			Assets.UnlockedBacks = new List<string>();
		if (Assets.UnlockedBackgrounds == null)
			Assets.UnlockedBackgrounds = new List<string>();
		
		for (int i = 0; i < CardBacks.Length; i++)
		{
			// The Contains check keeps duplicate names out of the saved lists.
			if (!Assets.UnlockedBacks.Contains (CardBacks[i].Name))
				Assets.UnlockedBacks.Add (CardBacks[i].Name);
		}
		
		for (int i = 0; i < Backgrounds.Length; i++)
		{
			if (!Assets.UnlockedBackgrounds.Contains (Backgrounds[i].Name))
				Assets.UnlockedBackgrounds.Add (Backgrounds[i].Name);
		}
	}

	void UpdateCurrentAssets()
	{
		//Update field background
		SwitchAsset(AssetType.Background, Assets.CurrentBackground);
		//Update card back
		SwitchAsset(AssetType.CardBack, Assets.CurrentCardBack);
		//Update card font
		SwitchAsset(AssetType.CardFont, Assets.CurrentCardFont);
		//Update card style
		SwitchAsset(AssetType.CardStyle, Assets.CurrentCardStyle);
	}

	#region Public methods
	/// <summary>
	/// Switches to an asset to the specified type within the given asset set name.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="assetName">Asset name.</param>
	public void SwitchAsset (AssetType type, string assetName) {

		switch (type) {
		case AssetType.Background:
				Assets.CurrentBackground = assetName;
				// The lookup casts with no null check: an unknown background name yields a null
				// set, and calling GetImage on it throws.
				FieldBackgroundObject.sprite = GetTextureAsset(AssetType.Background, assetName);
			break;
		case AssetType.CardBack:
				Assets.CurrentCardBack = assetName;
			break;
		case AssetType.CardStyle:
			Assets.CurrentCardStyle = assetName;
			break;
		case AssetType.CardFont:
			Assets.CurrentCardFont = assetName;
			break;
		}
		
		//If we have something listening for this function, tell it the asset has just changed.
		if (OnAssetChanged != null)
			OnAssetChanged (type, assetName);
	}

	/// <summary>
	/// This only adds the name; it does not save. The event fires even when the asset was already
	/// unlocked.
	/// </summary>
	public void UnlockAsset (AssetType type, string name) {
		
		if (Assets == null)
			Init();
		
		switch (type) {
		case AssetType.Background:
			if (!Assets.UnlockedBackgrounds.Contains (name))
				Assets.UnlockedBackgrounds.Add (name);
			
			if (OnAssetUnlocked != null)
				OnAssetUnlocked(type, name);
			break;
		case AssetType.CardBack:
			if (!Assets.UnlockedBacks.Contains (name))
				Assets.UnlockedBacks.Add (name);
			
			if (OnAssetUnlocked != null)
				OnAssetUnlocked(type, name);
			break;
		default:
			print ("Incompatible asset type was requested");
			break;
		}
	}
	
	/// <summary>
	/// Gets whether or not an asset is unlocked.
	/// </summary>
	public bool GetAssetIsUnlocked (AssetType type, string name) {
		switch (type) {
		case AssetType.Background:
			// Only backgrounds and card backs have an unlock state; every other type reports
			// locked.
			return Assets.UnlockedBackgrounds.Contains(name);
		case AssetType.CardBack:
			return Assets.UnlockedBacks.Contains(name);
		default:
			print ("Incompatible asset type was requested");
			return false;
		}
	}

	/// <summary>
	/// Gets the texture asset of type within folder named 'name.' Sub element is the index of the current file if there are multiple files (ex. card suit is sub element, card name, or number)
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="name">Name.</param>
	/// <param name="subElement">Index of the element to get if there are multiple PNGs in the directory we want</param>
	public Sprite GetTextureAsset (AssetType type, string name, int subElement = 0) {
		// An unknown name gives a null set, and GetImage on it throws rather than returning null.
		switch (type) {
		case AssetType.Background:
			return ((NamedImageAssetSet)GetAssetSetForName (Backgrounds, name)).GetImage(subElement);
		case AssetType.CardBack:
			return ((NamedImageAssetSet)GetAssetSetForName (CardBacks, name)).GetImage(subElement);
		case AssetType.CardStyle:
			return ((NamedImageAssetSet)GetAssetSetForName (CardStyles, name)).GetImage(subElement);
		case AssetType.CardFrontPiece:
			return ((NamedImageAssetSet)GetAssetSetForName (CardFrontPieces, name)).GetImage(subElement);
		case AssetType.Other:
			return ((NamedImageAssetSet)GetAssetSetForName (OtherAssets, name)).GetImage(subElement);
		default:
			print ("Incompatible asset type was requested");
			return null;
		}
	}

	/// <summary>
	/// Gets the named audio clip from resources
	/// </summary>
	/// <returns>The sound asset.</returns>
	/// <param name="name">Name.</param>
	/// <param name="subElement">Sub element.</param>
	public AudioClip GetSoundAsset (string name, int subElement = 0)
	{
		return ((NamedSoundAssetSet)GetAssetSetForName (SoundEffects, name)).GetAudioClip(subElement);
	}
	
	public Font GetFontAsset (string name, int subElement = 0)
	{
		return ((NamedFontAssetSet)GetAssetSetForName (CardFonts, name)).GetFont(subElement);
	}
	#endregion

	#region Helper Methods
	/// <summary>
	/// wrapper method to get asset set for a passed named asset
	/// </summary>
	public NamedAsset GetAssetSetForName(NamedAsset[] assetSetArray, string name) {

		// Linear scan; with duplicate names the first match wins, and no match returns null.
		for (int i = 0; i < assetSetArray.Length; i++)
		{
			if (assetSetArray[i].Name == name)
				return assetSetArray[i];
		}

		return null;
	}
	#endregion


	#region Card set methods

	void InitCardSets()
	{
		//Load the card set JSON object from the card set text asset

		CardSets = JsonConvert.DeserializeObject<List<CardSetSettings>>(CardSetsResource.text).ToArray();
	}
	
	//Helper method to determine if a card set is unlocked or not based on whether the specified card set match the unlocked background/card back
	public bool CardSetUnlocked (CardSetSettings theSet)
	{
		// A set counts as unlocked only when both its background and its card back are unlocked.
		return GetAssetIsUnlocked(AssetType.Background, theSet.Background) && GetAssetIsUnlocked(AssetType.CardBack, theSet.TheCard.CardBack);
	}

	//Helper method to return the card set for the given card set purchase code
	public CardSetSettings GetCardSetForShortCode (string id)
	{
		if (CardSets == null)
			InitCardSets();

		foreach (CardSetSettings c in CardSets) {
			if (c.PurchaseShortCode == id)
				return c;
		}

		print ("Card Set with code " + id + " doesn't exist");
		return null;
	}

	//Helper method to return the card set that contains a particular asset
	public CardSetSettings GetCardSetForAsset (AssetType type, string id)
	{
		// This only warns; the search still runs, and HasAsset returns false for these types, so
		// the result is null.
		if (type == AssetType.Other || type == AssetType.CardFrontPiece) {
			print ("Can't get card set for requested asset type!");
		}

		if (CardSets == null)
			InitCardSets();

		foreach (CardSetSettings c in CardSets) {
			if (c.HasAsset(type, id))
				return c;
		}

		return null;
	}
	
	/// <summary>
	/// This reads CardSets with no lazy load, so it depends on Init having run first.
	/// </summary>
	public bool UsingACardSet ()
	{
		//Iterate through card sets to see if we're using one or not
		for (int i = 0; i < CardSets.Length; i++) {
			// Both the background and the back must match the same set; a set's back combined with
			// some other background does not count.
			if (Assets.CurrentBackground == CardSets[i].Background && Assets.CurrentCardBack == CardSets[i].TheCard.CardBack)
				return true;
		}
		
		return false;
	}
	#endregion
}
