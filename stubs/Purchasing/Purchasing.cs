// Stand-in for Unity IAP (namespace UnityEngine.Purchasing): the store listener and controller,
// the configuration builder, products and the Apple restore extension, as IAPsManager uses them.
// No store is reached and billing answers unpaid: UnityPurchasing.Initialize succeeds at once with
// the products added to the builder, none with a receipt; InitiatePurchase fails with
// PurchaseFailureReason.PaymentDeclined; RestoreTransactions answers false. StoreStandIn (below)
// is the stand-in's own control surface, for tests only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, string localizedPriceString)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedPriceString = localizedPriceString };
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool hasReceipt { get { return StoreStandIn.receipts.Contains(definition.id); } }
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        internal ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        internal Product[] all { get { return products.ToArray(); } }

        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.definitions)
            {
                string price;
                StoreStandIn.LocalizedPrices.TryGetValue(definition.id, out price);
                products.Add(new Product(definition, price ?? string.Empty));
            }
            StandInStore store = new StandInStore(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }
    }

    // The store behind IStoreController, IExtensionProvider and IAppleExtensions.
    class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (product == null || products.WithID(product.definition.id) != product)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (StoreStandIn.approvedProductId != product.definition.id)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            StoreStandIn.approvedProductId = null;
            StoreStandIn.receipts.Add(product.definition.id);
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        // As a store does, a restore hands back every product that has a receipt.
        public void RestoreTransactions(Action<bool> callback)
        {
            bool answer = StoreStandIn.RestoreAnswer;
            if (answer)
            {
                foreach (Product product in products.all)
                {
                    if (product.hasReceipt)
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            }
            if (callback != null)
                callback(answer);
        }
    }

    // The stand-in's own control surface, for tests only; the game never calls it.
    public static class StoreStandIn
    {
        internal static string approvedProductId;
        internal static readonly HashSet<string> receipts = new HashSet<string>();

        // Answer of IAppleExtensions.RestoreTransactions (default false).
        public static bool RestoreAnswer;

        // metadata.localizedPriceString per product id, read when the store initialises (default "").
        public static readonly Dictionary<string, string> LocalizedPrices = new Dictionary<string, string>();

        // Lets exactly one later purchase of productId go through (it then has a receipt); every
        // other purchase keeps failing. A second call replaces the first.
        public static void ApproveNextPurchase(string productId)
        {
            approvedProductId = productId;
        }
    }
}
