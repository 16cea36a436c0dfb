using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/*Responsible for handling in app purchases, but stretches scope to determine if item is owned*/
public class PurchasesHandler : SingletonBehaviour<PurchasesHandler> {

    [SerializeField]
    TextAsset ListOfItems;  //List of items as json to be loaded

    List<PurchasableItem> TheItems; //All items

    Purchases ThePurchases; //Keeps track of items that have been purchased by user

    void Awake(){
        Initialize();
        PurchasableItem.PurchasedItemWithID += HandleItemPurchased;
    }

    void OnEnable(){
        PurchasableItem.PurchasedItemWithID += HandleItemPurchased;
    }

    void OnDisable(){
        PurchasableItem.PurchasedItemWithID -= HandleItemPurchased;
    }

    /// <summary>
    /// Creating Purchases registers it with SaveManager. The item list comes from the ListOfItems
    /// JSON and replaces the empty list.
    /// </summary>
    void Initialize(){
        //Create save handler
        ThePurchases = new Purchases();

        //Create our list of items
        TheItems = new List<PurchasableItem>();

        TheItems = JsonConvert.DeserializeObject<List<PurchasableItem>>(ListOfItems.text);
    }

    //Determines if feature / asset needs to be unlocked
    void HandleItemPurchased(string id, bool wasRestored){

        if (!GetItemByID(id).IsConsumable) {

            //Not needed to be handled however it paid so keep track of it
            if (!ThePurchases.ItemIsPurchased(id) || wasRestored) {

                //Turn off banners or item itself if it's a feature
                if (id == "banner_remove"){
                    SettingsManager.Instance.OnRemoveBanners();
                }else if (AssetsManager.Instance.GetCardSetForShortCode(id) != null) {
                    CardSetSettings TheCardSetBought = AssetsManager.Instance.GetCardSetForShortCode(id);
                    AssetsManager.Instance.UnlockAsset(AssetType.Background, TheCardSetBought.Background);
                    AssetsManager.Instance.UnlockAsset(AssetType.CardBack, TheCardSetBought.TheCard.CardBack);
                }else {
                    print("Could not handle the purchase of an item with id " + id);
                }

            }
        }

        // Each short code is recorded at most once.
        if (!ThePurchases.ItemIsPurchased(id)) {
            ThePurchases.AddPurchase(GetItemByID(id));
        }

    }

    public bool ItemIsPurchased(PurchasableItem item){
        return ThePurchases.ItemIsPurchased(item.ShortCode);
    }

    public bool ItemIsPurchased(string itemID){
        return ThePurchases.ItemIsPurchased(itemID);
    }

    public PurchasableItem GetItemByID(string id){

        // Lazy setup, for callers that arrive before Awake.
        if (TheItems == null) {
            Initialize();
        }

        foreach (PurchasableItem item in TheItems) {
            if (item.ShortCode == id) {
                return item;
            }
        }

        return null;
    }

    public List<PurchasableItem> GetAllItems(){
        if (TheItems == null) {
            Initialize();
        }
        return TheItems;
    }
}
