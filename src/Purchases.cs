using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// PurchasedItems is null until Load runs. Load runs during construction through SaveManager
/// registration.
/// </summary>
public class Purchases : SaveableObject {
    //Keep a list of the purchases that have been made in case the player spends money to upgrade users can be recognized in the future
    List<PurchasableItem> PurchasedItems;

    public bool ItemIsPurchased(string shortCode){
        // Matches by ShortCode only.
        return PurchasedItems.Find(x => x.ShortCode == shortCode) != null ? true : false;
    }

    public void AddPurchase(PurchasableItem item){
        PurchasedItems.Add(item);
    }

    public string[] GetAllPurchasedIDs(){
        List<string> allIDs = new List<string>();
        foreach (PurchasableItem item in PurchasedItems) {
            allIDs.Add(item.ShortCode);
        }

        return allIDs.ToArray();
    }

    #region SaveableObject implementation
    public override void Save(){
        string jsonString = JsonConvert.SerializeObject(PurchasedItems);
        PlayerPrefs.SetString("PurchasedItems",jsonString);
    }

    /// <summary>
    /// Starts empty, so nothing counts as purchased until AddPurchase is called.
    /// </summary>
    public override void Load(){
        PurchasedItems = new List<PurchasableItem>();
    }
    #endregion
}
