/*
 * Describes one card set read from JSON, with its purchase code, name, background and card, and
 * tells whether a named asset belongs to it.
 */
using System;

[Serializable]
public class CardSetSettings {
	public string PurchaseShortCode;

	public string Name;

	public string Background;

	public CardSettings TheCard;

	public bool HasAsset (AssetType type, string Name) {
		switch (type) {
		case AssetType.Background:
			return Background == Name;
		case AssetType.CardBack:
			return TheCard.CardBack == Name;
			
		default:
			return false;
		}
	
	}
}
