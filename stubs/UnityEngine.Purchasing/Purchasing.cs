// Stand-in for Unity IAP (UnityEngine.Purchasing): an in-process store that answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        internal static readonly List<string> approved = new List<string>();
        /// Host setting: the price the store lists for a product id, in US dollars (else 0.99).
        public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();

        public static StandardPurchasingModule Instance() { return instance; }

        /// For tests only: the next purchase of this product (id or store-specific id) is paid and goes to ProcessPurchase.
        public static void TestApproveNextPurchase(string productId) { lock (approved) approved.Add(productId); }

        internal static bool TakeApproval(ProductDefinition d)
        {
            lock (approved)
            {
                int i = approved.FindIndex(id => id == d.id || id == d.storeSpecificId);
                if (i < 0) return false;
                approved.RemoveAt(i);
                return true;
            }
        }

        internal static string StoreName
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name; }
        }
    }

    public class ConfigurationBuilder
    {
        ConfigurationBuilder() { }
        internal readonly Dictionary<string, IDs> storeIds = new Dictionary<string, IDs>();
        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

        /// <summary>
        /// Every module argument is ignored here, while Unity IAP uses the module to choose and
        /// configure the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs?.For(StandardPurchasingModule.StoreName) ?? id;
            products.RemoveWhere(d => d.id == id);
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// Answers on the next frame: OnInitialized with every product of the builder, each with its price.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var defs = builder.products.ToList();
            LocalStore.Later(() =>
            {
                if (defs.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                listener.OnInitialized(new LocalStore(listener, defs), new LocalStore.Extensions());
            });
        }
    }

    /// The store behind the controller: no purchase is paid unless a test approved it.
    class LocalStore : IStoreController
    {
        static LocalStore()
        {
            EngineLoop.OnReset += () => { lock (StandardPurchasingModule.approved) StandardPurchasingModule.approved.Clear(); };
        }
        internal static void Later(Action a) { EngineLoop.Delay(0f, a); }

        readonly IStoreListener listener;
        readonly ProductCollection collection;
        Product inFlight;
        int nextTransaction;

        internal LocalStore(IStoreListener listener, List<ProductDefinition> defs)
        {
            this.listener = listener;
            collection = new ProductCollection(defs.Select(d =>
            {
                // The title is the product id and the price comes from Prices in US dollars, while
                // Unity IAP fills the metadata from the store's localized answer.
                decimal price = StandardPurchasingModule.Prices.TryGetValue(d.id, out decimal p) ? p : 0.99m;
                return new Product(d, new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), d.id, "USD", price));
            }));
        }

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !collection.all.Contains(product) || !product.availableToPurchase)
            {
                Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            if (inFlight != null)
            {
                Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }
            inFlight = product;
            bool paid = StandardPurchasingModule.TakeApproval(product.definition);
            Debug.Log("Unity IAP: purchase of " + product.definition.id + (paid ? " approved by the test" : " declined (no payment)"));
            Later(() =>
            {
                if (!paid) { inFlight = null; listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                product.transactionID = "LOCAL." + (++nextTransaction).ToString(CultureInfo.InvariantCulture);
                // The Payload stays empty here, while Unity IAP's receipt carries the store's own
                // receipt data in it.
                product.receipt = "{\"Store\":\"" + StandardPurchasingModule.StoreName + "\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                inFlight = null;
                // A purchase the game leaves Pending stays in flight, as the store keeps it until it is confirmed.
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) inFlight = product;
            });
        }

        internal class Extensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
            /// Nothing was bought on another device, so restoring finds nothing new.
            public void RestoreTransactions(Action<bool> callback) { Later(() => callback?.Invoke(true)); }
        }
    }
}
