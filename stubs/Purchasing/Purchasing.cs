// Stand-in for Unity IAP (UnityEngine.Purchasing), used by CashShop: a billing service that knows the
// products the game declares but never their price, and answers every purchase unpaid, unless a test's
// own call approves the next purchase. No key is used and nothing is ever charged.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule
    {
        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    // Store-specific product ids (collection initializer); kept only so the declaration reads as in Unity.
    public class IDs : IEnumerable
    {
        private readonly List<string> ids = new List<string>();

        public void Add(string id)
        {
            ids.Add(id);
        }

        public IEnumerator GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        private readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>() where T : IGooglePlayConfiguration
        {
            return (T)(IGooglePlayConfiguration)googlePlay;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        // The public key is not kept: no store is contacted.
        private sealed class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            public void SetPublicKey(string key) { }
        }
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly ProductType type;

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public readonly string localizedPriceString = "price unknown";
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata = new ProductMetadata();
        internal string receipt;

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public bool hasReceipt
        {
            get { return receipt != null; }
        }
    }

    public class ProductCollection
    {
        public readonly Product[] all;

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public static class UnityPurchasing
    {
        private static InitializationFailureReason? failure;
        private static bool approveNext;
        private static readonly List<Product> issued = new List<Product>();

        static UnityPurchasing()
        {
            Engine.OnReset += Reset;
        }

        // A fresh device: no failure set, no approval pending, no receipts on products handed out before.
        private static void Reset()
        {
            failure = null;
            approveNext = false;
            foreach (Product p in issued) p.receipt = null;
            issued.Clear();
        }

        // Test hook: the next InitiatePurchase is paid (goes through ProcessPurchase) instead of declined.
        public static void ApproveNextPurchase()
        {
            approveNext = true;
        }

        // Test hook: every Initialize from now on (until Engine.Reset) fails with this reason.
        public static void FailInitialization(InitializationFailureReason reason)
        {
            failure = reason;
        }

        // Answers at once: OnInitialized with the declared products, or OnInitializeFailed.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (failure.HasValue)
            {
                listener.OnInitializeFailed(failure.Value);
                return;
            }
            Product[] products = new Product[builder.products.Count];
            for (int i = 0; i < products.Length; i++) products[i] = new Product(builder.products[i]);
            issued.AddRange(products);
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
        }

        // Declines every purchase unless a test approved this one; an approved purchase gets a receipt
        // (kept by non-consumables, dropped from consumables once processed).
        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            internal StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (!approveNext)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                approveNext = false;
                product.receipt = "approved by test";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
                if (product.definition.type == ProductType.Consumable) product.receipt = null;
            }
        }

        private sealed class ExtensionProvider : IExtensionProvider { }
    }
}
