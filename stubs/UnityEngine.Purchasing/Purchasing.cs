// Stand-in for Unity IAP (UnityEngine.Purchasing): UnityPurchasing.Initialize answers the listener's OnInitialized
// at once with a store that knows the products added to the ConfigurationBuilder (a made-up price from the product
// type). Every purchase is answered unpaid (OnPurchaseFailed with PaymentDeclined). Only a test may make one purchase
// pay, by setting UnityPurchasing.PayNextPurchase: the next InitiatePurchase then calls ProcessPurchase instead.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored, whereas in Unity IAP they choose the store that sells the
        /// products.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }

        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }

        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, string price, bool availableToPurchase)
        {
            this.definition = definition;
            metadata = new ProductMetadata(price);
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public bool hasReceipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] products;

        internal ProductCollection(IEnumerable<Product> products) { this.products = products.ToArray(); }

        public Product[] all { get { return (Product[])products.Clone(); } }

        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void InitiatePurchase(Product product);
    }

    public static class UnityPurchasing
    {
        // Set by a test only (never by the game): the next InitiatePurchase pays, then the flag goes back to false.
        public static bool PayNextPurchase;

        static UnityPurchasing() { EngineLoop.OnReset.Add(() => PayNextPurchase = false); }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitializeFailed is never called, even when no product was added, whereas Unity
            // IAP reports NoProductsAvailable in that case.
            var controller = new StoreController(listener, builder.products);
            Debug.Log("Store: initialised (" + builder.products.Count + " products)");
            listener.OnInitialized(controller, new ExtensionProvider());
        }

        // The store's price for a product of this type.
        static string PriceOf(ProductType type)
        {
            switch (type)
            {
                case ProductType.NonConsumable: return "$2.99";
                case ProductType.Subscription: return "$4.99";
                default: return "$0.99";
            }
        }

        class ExtensionProvider : IExtensionProvider { }

        class StoreController : IStoreController
        {
            readonly IStoreListener listener;
            int transactions;

            public StoreController(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
            {
                this.listener = listener;
                products = new ProductCollection(definitions.Select(d => new Product(d, PriceOf(d.type), true)));
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null)
                {
                    Debug.Log("Store: purchase of " + productId + " failed: unknown product");
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), "", false),
                        PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!PayNextPurchase)
                {
                    Debug.Log("Store: purchase of " + productId + " declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                PayNextPurchase = false;
                product.hasReceipt = true;
                product.transactionID = "standin-" + (++transactions);
                Debug.Log("Store: purchase of " + productId + " paid");
                // The returned PurchaseProcessingResult is ignored, so Pending has no effect.
                // Unity IAP keeps a pending transaction and delivers it again until
                // ConfirmPendingPurchase is called.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public void InitiatePurchase(Product product)
            {
                InitiatePurchase(product == null ? null : product.definition.id);
            }
        }
    }
}
