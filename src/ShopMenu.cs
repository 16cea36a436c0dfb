/*
 * Drives the shop screen. It shows a price or a purchased marker for three product IDs and offers
 * to apply a newly bought theme pack. Opening refreshes the labels and background and subscribes
 * to purchase events, and closing unsubscribes. A purchase stores its ID in a static field that
 * ApplyPurchasedPack later uses to look up the card set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopMenu : AnimatedMenu {

    [SerializeField]
    Text DisableAdsPrice;
    [SerializeField]
    Text CatPackPrice;
    [SerializeField]
    Text DogPackPrice;
    [SerializeField]
    Image Background;

    [SerializeField]
    AnimatedMenu ApplyThemePrompt;
	/// <summary>
	/// Static, so the last ID survives between shop instances until the next purchase overwrites
	/// it.
	/// </summary>
	public static string LastPurchasedItemID = string.Empty;

    protected override void OnAfterMenuEnabled()
    {
        base.OnAfterMenuEnabled();
        UpdatePrices();
        Background.sprite = AssetsManager.Instance.GetTextureAsset(AssetType.Background, AssetsManager.Instance.Assets.CurrentBackground, 0);
        
        PurchasableItem.PurchasedItemWithID += OnItemPurchased;
    }

    protected override void OnAfterMenuDisabled()
    {
        base.OnAfterMenuDisabled();
        PurchasableItem.PurchasedItemWithID -= OnItemPurchased;
    }

    public void ApplyPurchasedPack()
    {
        // The purchased product ID doubles as the card set's short code.
        CardSetSettings settings = AssetsManager.Instance.GetCardSetForShortCode(LastPurchasedItemID);
        AssetsManager.Instance.SwitchAsset(AssetType.Background, settings.Background);
        // Each switched asset's setting is also updated so the settings menu reflects the applied
        // pack.
        SettingsManager.Instance.GetSettingForShortCode("background").UpdateValue(settings.Background);
        AssetsManager.Instance.SwitchAsset(AssetType.CardBack, settings.TheCard.CardBack);
        SettingsManager.Instance.GetSettingForShortCode("card_back").UpdateValue(settings.TheCard.CardBack);
        Background.sprite = AssetsManager.Instance.GetTextureAsset(AssetType.Background, AssetsManager.Instance.Assets.CurrentBackground, 0);
    }

    void OnItemPurchased(string id, bool wasRestored)
    {
        LastPurchasedItemID = id;
        UpdatePrices();
        // Ad removal and restored purchases refresh the labels but do not offer the theme prompt.
        if (id != "banner_remove" && !wasRestored)
        {
            ApplyThemePrompt.SetMenuActive(true);
        }
    }

    /// <summary>
    /// For when the user purchased a thing or restored
    /// </summary>
    void UpdatePrices()
    {
        // A product counts as bought if the store reports a receipt or the purchase handler has
        // recorded it. Otherwise the localized store price is shown. Both forms end with a tab.
        DisableAdsPrice.text = (Purchaser.Instance.GetProductByID("banner_remove").hasReceipt || PurchasesHandler.Instance.ItemIsPurchased("banner_remove") ? "Purchased\t" : (Purchaser.Instance.GetProductByID("banner_remove").metadata.localizedPriceString + "\t"));
        CatPackPrice.text = (Purchaser.Instance.GetProductByID("kitty_set").hasReceipt || PurchasesHandler.Instance.ItemIsPurchased("kitty_set") ? "Purchased\t" : (Purchaser.Instance.GetProductByID("kitty_set").metadata.localizedPriceString + "\t"));
        DogPackPrice.text = (Purchaser.Instance.GetProductByID("puppy_set").hasReceipt || PurchasesHandler.Instance.ItemIsPurchased("puppy_set") ? "Purchased\t" : (Purchaser.Instance.GetProductByID("puppy_set").metadata.localizedPriceString + "\t"));
    }
}
