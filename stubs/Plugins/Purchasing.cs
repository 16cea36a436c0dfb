// Stand-in for the Unity IAP store (UnityEngine.Purchasing). No real store is reached.
//
// It answers unpaid: every InitiatePurchase ends in IStoreListener.OnPurchaseFailed with
// PurchaseFailureReason.PaymentDeclined. The only way to get a paid purchase is a test's own
// call to UnityPurchasing.PayNextPurchaseForTest(), which makes exactly the next InitiatePurchase
// succeed (the product gets a receipt and IStoreListener.ProcessPurchase is called).
// ONLY TESTS MAY CALL IT. The host program (play/) never calls it, and no start command,
// setting or scene value can reach it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Keeps a fake store in memory: AddProduct records each id, type and store ids, Initialize
    /// turns them into Products on a new StoreController handed to the listener, and
    /// InitiatePurchase takes and clears the static pay-next flag before reporting back through
    /// that listener.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        PaymentDeclined,
        UserCancelled,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule
    {
        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    /// <summary>A product's ids in the individual stores, keyed by store name.</summary>
    public class IDs
    {
        internal readonly Dictionary<string, string> ByStore = new Dictionary<string, string>();

        public void Add(string id, string storeName)
        {
            ByStore[storeName] = id;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<(string id, ProductType type, IDs storeIds)> Items = new List<(string, ProductType, IDs)>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            Items.Add((id, type, storeIDs ?? new IDs()));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }

        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }

        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public bool hasReceipt { get; internal set; }

        internal readonly IDs StoreIds;

        internal Product(string id, IDs storeIds)
        {
            string googleId;
            storeIds.ByStore.TryGetValue(GooglePlay.Name, out googleId);
            // storeSpecificId comes from the GooglePlay entry, or the plain id, on every platform,
            // whereas Unity uses the id for the store actually in use.
            definition = new ProductDefinition(id, string.IsNullOrEmpty(googleId) ? id : googleId);
            // Every product gets this fixed price text, unlike Unity, where the price comes from
            // the store.
            metadata = new ProductMetadata("$0.99");
            availableToPurchase = true;
            StoreIds = storeIds;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> Products = new List<Product>();

        /// <summary>Finds by product id, else by any store's own id; null if none matches.</summary>
        public Product WithID(string id)
        {
            foreach (Product product in Products)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            foreach (Product product in Products)
            {
                if (product.StoreIds.ByStore.ContainsValue(id))
                {
                    return product;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        private static bool payNext;

        /// <summary>Answers listener.OnInitialized at once with one product per configured item.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController(listener);
            foreach (var item in builder.Items)
            {
                controller.products.Products.Add(new Product(item.id, item.storeIds));
            }
            Console.WriteLine("[store] initialised with " + builder.Items.Count + " products");
            listener.OnInitialized(controller, new ExtensionProvider());
        }

        /// <summary>
        /// TEST ONLY: makes exactly the next InitiatePurchase succeed. The host program never calls it.
        /// </summary>
        public static void PayNextPurchaseForTest()
        {
            payNext = true;
        }

        internal static bool TakePayment()
        {
            bool paid = payNext;
            payNext = false;
            return paid;
        }
    }

    internal class StoreController : IStoreController
    {
        private readonly IStoreListener listener;

        public ProductCollection products { get; } = new ProductCollection();

        public StoreController(IStoreListener listener)
        {
            this.listener = listener;
        }

        public void InitiatePurchase(Product product)
        {
            bool paid = UnityPurchasing.TakePayment();
            if (product == null || !products.Products.Contains(product))
            {
                Console.WriteLine("[store] purchase failed: unknown product");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!paid)
            {
                Console.WriteLine("[store] purchase of " + product.definition.id + " not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.hasReceipt = true;
            Console.WriteLine("[store] purchase of " + product.definition.id + " paid");
            // The returned result is ignored, unlike Unity, which keeps a Pending purchase open
            // until it is confirmed.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    internal class ExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>()
        {
            object extension = new AppleExtensions();
            return extension is T found ? found : default(T);
        }
    }

    internal class AppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback)
        {
            // No store is asked and success is reported, whereas Unity asks the App Store to send
            // past transactions again.
            Console.WriteLine("[store] restore transactions: nothing to restore");
            callback?.Invoke(true);
        }
    }
}
