// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that initializes but declines every payment.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, Unknown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // The price string is fixed here, whereas Unity IAP fills the metadata from the
            // store's product data once initialization succeeds.
            metadata = new ProductMetadata("n/a");
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true in this stub; in Unity IAP it is false for a product the store did not
        /// return.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        /// <summary>The receipt of a paid purchase: null, as nothing is paid here.</summary>
        public string receipt { get; }
    }

    public class ProductCollection
    {
        private readonly List<Product> all;

        internal ProductCollection(IEnumerable<Product> products)
        {
            all = products.ToList();
        }

        /// <summary>The product of that id, or null.</summary>
        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void ContinuePromotionalPurchases();
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreConfiguration
    {
    }

    public interface IAppleConfiguration : IStoreConfiguration
    {
        void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IPurchasingModule
    {
    }

    /// <summary>
    /// The store module. It has no payment method: every purchase is declined.
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    /// <summary>Collects the products to ask the store for.</summary>
    public class ConfigurationBuilder
    {
        internal readonly List<Product> Products = new List<Product>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored here; in Unity IAP they supply the store that the builder is
            // configured for.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }

        /// <summary>Apple options are accepted; this store makes no promotional purchases.</summary>
        public T Configure<T>() where T : IStoreConfiguration
        {
            return (T)(IStoreConfiguration)new AppleConfiguration();
        }

        private class AppleConfiguration : IAppleConfiguration
        {
            public void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback)
            {
            }
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Knows every product of the builder and reports initialization at once.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized runs before Initialize returns, unlike Unity IAP, where the listener
            // hears back later from the store; OnInitializeFailed is never called here.
            listener.OnInitialized(new StoreController(listener, builder.Products), new ExtensionProvider());
        }

        private class ExtensionProvider : IExtensionProvider
        {
            /// <summary>No platform extension exists here.</summary>
            public T GetExtension<T>() where T : IStoreExtension
            {
                return default(T);
            }
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public StoreController(IStoreListener listener, IEnumerable<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            /// <summary>Declines the payment.</summary>
            public void InitiatePurchase(Product product)
            {
                // The failure reaches the listener before InitiatePurchase returns, unlike Unity
                // IAP, where the store reports it later; ProcessPurchase is never called in this
                // stub.
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public void ConfirmPendingPurchase(Product product)
            {
            }
        }
    }
}
