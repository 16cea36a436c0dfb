using UnityEngine;
using System;

public class PurchasableItem {

    public string ShortCode;    //Must match what's in the appstore and google play
    public bool IsConsumable;
    public string AppStoreID;
    public string GooglePlayID;

    //Will handle all items being purchased, only way to do that is by identifying them by ID
    public static System.Action<string,bool> PurchasedItemWithID;

    public void OnPurchased(bool wasRestored){
        if (PurchasedItemWithID != null) {
            PurchasedItemWithID (ShortCode, wasRestored);
        }
    }

}
