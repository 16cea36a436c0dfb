/*
 * Connects the item catalogue to Unity IAP. Each catalogue item is registered as a store product
 * keyed by its ShortCode. The store's callbacks become PurchasableItem.OnPurchased calls, and
 * PurchasesHandler reacts to those. Setup is asynchronous, so buying, restoring and product lookup
 * only work after OnInitialized has stored the controller. The controller and provider are static,
 * so a later instance skips setup.
 */
using UnityEngine;
using UnityEngine.Purchasing;

//Configure all iap products here
public class Purchaser : SingletonBehaviour<Purchaser>, IStoreListener {

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    void Start() {
        if (m_StoreController == null){

            InitializePurchasing();
        }
    }

    public void InitializePurchasing() {
        if (IsInitialized()){

            return;
        }

		// Each item gets an App Store id and a Google Play id where they are set. A missing id is
		// only printed, and the product is still added for the other store.
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (PurchasableItem item in PurchasesHandler.Instance.GetAllItems()) {
			IDs product = new IDs();
			if (!string.IsNullOrEmpty (item.AppStoreID)) {
				product.Add (item.AppStoreID, AppleAppStore.Name);
			} else {
				print ("App Store Id was not configured for " + item.ShortCode);
			}

			if (!string.IsNullOrEmpty (item.GooglePlayID)) {
				product.Add (item.GooglePlayID, GooglePlay.Name);
			} else {
				print ("Google Play Id was not configured for " + item.ShortCode);
			}
            builder.AddProduct(item.ShortCode,item.IsConsumable ? ProductType.Consumable : ProductType.NonConsumable,product);
        }

        // Returns before the store answers; the result arrives in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Reads m_StoreController directly, so this needs setup to have finished.
    /// </summary>
    public Product GetProductByID(string id){
        if (m_StoreController.products == null) {
            return null;
        }
        return m_StoreController.products.WithID(id);
    }

    private bool IsInitialized(){

        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyItem(string shortCode){

        BuyProductID(shortCode);
    }

    void BuyProductID(string productId){

        if (IsInitialized()){

			Product product = m_StoreController.products.WithID(productId);

            // A product that already has a receipt is not bought again. A purchase that does start
            // reports back through ProcessPurchase or OnPurchaseFailed.
            if (product != null && product.availableToPurchase && !product.hasReceipt)
            {

                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_StoreController.InitiatePurchase(product);
            }
            else
            {

                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {

            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases(){

        if (!IsInitialized()){

            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring runs only on iPhone and macOS players. Restored transactions arrive through
        // ProcessPurchase, and the callback here only logs the result.
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer){

            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {

                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions){

        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // When the store product "remove_ads" holds a receipt, the catalogue item "banner_remove"
        // is reported as restored. Passing true makes PurchasesHandler apply it even if it is
        // already recorded.
        Product product = m_StoreController.products.WithID("remove_ads");

        if (product.hasReceipt) {
            PurchasableItem theItem = PurchasesHandler.Instance.GetItemByID("banner_remove");

            if (theItem != null) {
                theItem.OnPurchased(true);
                Debug.Log("Restored old Remove Ads purchase");
            }
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error){

        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Calls OnPurchased(false) only for known items that are not yet recorded; repeats and unknown
    /// ids are only logged. Every path returns Complete, so the store treats each transaction as
    /// finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args){

        PurchasableItem theItem = PurchasesHandler.Instance.GetItemByID(args.purchasedProduct.definition.id);

        if (theItem != null) {
            if (!PurchasesHandler.Instance.ItemIsPurchased(theItem)) {
                theItem.OnPurchased(false);
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));


            } else {
                Debug.Log (string.Format ("ProcessPurchase: SKIPPED. Product: '{0}'", args.purchasedProduct.definition.id));
            }
        } else {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason){

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
