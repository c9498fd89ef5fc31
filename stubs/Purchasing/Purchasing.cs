// Stands in for the engine's in-app billing package (UnityEngine.Purchasing): a store that lists the
// products it is given, with test-store texts and price, and answers every purchase as unpaid
// (payment declined), the way a purchase that is never paid ends.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public interface IExtensionProvider { }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; localizedTitle = title; localizedDescription = description;
            isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata, string receipt = null, string transactionID = null)
        {
            this.definition = definition; this.metadata = metadata; this.receipt = receipt; this.transactionID = transactionID;
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string receipt { get; }
        public string transactionID { get; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored. Every builder leads to the test store that Initialize builds,
        /// whereas Unity picks the store from the modules it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Sets up the test store with the builder's products and reports it ready at once.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized is called before Initialize returns, with null extensions. Unity calls
            // it later, once the store answers, and passes an extension provider.
            var products = builder.definitions.Select(d => new Product(d,
                new ProductMetadata("$0.01", "Fake title for " + d.id, "Fake description", "USD", 0.01m))).ToArray();
            listener.OnInitialized(new TestStoreController(listener, new ProductCollection(products)), null);
        }

        class TestStoreController : IStoreController
        {
            readonly IStoreListener listener;
            public TestStoreController(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }
            public ProductCollection products { get; }

            // Nobody pays in the test store: every purchase ends declined.
            public void InitiatePurchase(string productId)
            {
                Debug.Log("Billing: purchase of " + productId + " declined (unpaid)");
                // The failure is reported synchronously, inside InitiatePurchase, and
                // ProcessPurchase is never reached. With Unity's real stores the outcome arrives
                // later, from the store.
                listener.OnPurchaseFailed(products.WithID(productId), PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
