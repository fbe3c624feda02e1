// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that lists the products the game adds and answers every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    // Store name -> the product's id in that store; filled by a collection initializer of {id, store} pairs.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            storeIds[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => storeIds.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule
    {
        private static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance() => instance ?? (instance = new StandardPurchasingModule());
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored here.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// Only the id is kept here: the product type and the store ids are dropped, unlike Unity
        /// IAP, which records them in the product definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            definitions.Add(new ProductDefinition { id = id });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        // For tests only: when set, the next purchase is approved (paid) instead of declined; it resets after that purchase.
        public static bool approveNextPurchaseForTest;

        /// <summary>
        /// The listener is called back before Initialize returns, whereas Unity IAP reports
        /// initialization asynchronously, once the store has answered.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Console.WriteLine("[IAP] initialize: " + string.Join(", ", builder.definitions.ConvertAll(d => d.id)));
            if (builder.definitions.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new LocalStore(listener, builder.definitions);
            listener.OnInitialized(store, store);
        }
    }

    // The store behind the controller: every product sells at one plain price; nothing is paid unless a test approves.
    internal class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>
        /// Every product gets this same price in USD, instead of the localized metadata that Unity
        /// IAP fetches from the store.
        /// </summary>
        private const decimal Price = 1.99m;
        private readonly IStoreListener listener;

        public ProductCollection products { get; } = new ProductCollection();

        public LocalStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            string priceString = "$" + Price.ToString("0.00", CultureInfo.InvariantCulture);
            foreach (var definition in definitions)
            {
                var metadata = new ProductMetadata { localizedPrice = Price, localizedPriceString = priceString, isoCurrencyCode = "USD" };
                products.all.Add(new Product { definition = definition, metadata = metadata, availableToPurchase = true });
            }
        }

        /// <summary>
        /// The listener is called synchronously, and the result ProcessPurchase returns is ignored.
        /// In Unity IAP the answer arrives asynchronously after the store's purchase flow, and a
        /// Pending result leaves the purchase open.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (UnityPurchasing.approveNextPurchaseForTest)
            {
                UnityPurchasing.approveNextPurchaseForTest = false;
                Console.WriteLine("[IAP] purchase " + product.definition.id + ": approved");
                product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + Guid.NewGuid() + "\"}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
                return;
            }
            Console.WriteLine("[IAP] purchase " + product.definition.id + ": declined, not paid");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default(T);

        // Nothing was ever paid outside this run, so there is nothing to restore.
        public void RestoreTransactions(Action<bool> callback)
        {
            Console.WriteLine("[IAP] restore transactions: none");
            callback?.Invoke(true);
        }
    }
}
