// Stand-in for Unity IAP (UnityEngine.Purchasing): products, their store ids and store metadata.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    /// A product's id in each store: { storeSpecificId, storeName, ... }.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
        internal string For(string store) { return byStore.TryGetValue(store, out string id) ? id : null; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public override bool Equals(object obj) { return obj is ProductDefinition d && d.id == id; }
        public override int GetHashCode() { return id.GetHashCode(); }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; localizedTitle = title; isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        /// <summary>
        /// Every product starts available to purchase in this stub, while Unity IAP sets
        /// availableToPurchase from whether the store returned the product.
        /// </summary>
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; availableToPurchase = true; }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] products;
        internal ProductCollection(IEnumerable<Product> products) { this.products = products.ToArray(); }
        public Product[] all { get { return products; } }
        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
        public Product WithStoreSpecificID(string id) { return products.FirstOrDefault(p => p.definition.storeSpecificId == id); }
    }
}
