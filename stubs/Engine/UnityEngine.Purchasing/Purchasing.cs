// Stand-in for Unity IAP (UnityEngine.Purchasing): products set up with a ConfigurationBuilder, a store that
// initialises on the next frame and answers every purchase as unpaid (PaymentDeclined).
// TESTS ONLY: StandardPurchasingModule.PayNextPurchase() makes the next purchase paid (it reaches
// ProcessPurchase with a receipt). Only a test may call it; nothing in the engine or the game does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }
    public static class AmazonApps { public const string Name = "AmazonAppStore"; }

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
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId);
        void InitiatePurchase(string productId, string payload);
        void ConfirmPendingPurchase(Product product);
        void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RefreshAppReceipt(Action<string> successCallback, Action errorCallback);
    }
    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    /// <summary>A product's ids in the stores, added with collection initialisers: { id, store names... }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        public void Add(string id, params object[] stores) { foreach (var s in stores) byStore[s.ToString()] = id; }
        internal string For(string store) { string id; return store != null && byStore.TryGetValue(store, out id) ? id : null; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public bool enabled { get { return true; } }
        public override bool Equals(object obj) { return obj is ProductDefinition d && d.id == id; }
        public override int GetHashCode() { return id.GetHashCode(); }
    }

    /// <summary>The store's localised texts; this store has none, so they are empty.</summary>
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; localizedTitle = title; localizedDescription = description; isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
        public ProductMetadata() : this("", "", "", "", 0m) { }
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); availableToPurchase = true; }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
        public override string ToString() { return definition.id; }
    }

    public class ProductCollection
    {
        private readonly List<Product> list;
        internal ProductCollection(List<Product> products) { list = products; }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
        public Product WithStoreSpecificID(string id) { return list.FirstOrDefault(p => p.definition.storeSpecificId == id); }
        public Product[] all { get { return list.ToArray(); } }
        public HashSet<Product> set { get { return new HashSet<Product>(list); } }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        private readonly HashSet<ProductDefinition> m_Products = new HashSet<ProductDefinition>();
        private ConfigurationBuilder() { }

        /// <summary>
        /// Both module arguments are ignored in this stub, so every builder is the same empty one,
        /// unlike Unity, where the modules choose the store that the builder's products are set up
        /// for.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public HashSet<ProductDefinition> products { get { return m_Products; } }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        /// <summary>The product's id in the store of the platform (Google Play on Android, the App Store on iOS) when given.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            var specific = storeIDs == null ? null : storeIDs.For(StandardPurchasingModule.StoreName);
            m_Products.Add(new ProductDefinition(id, string.IsNullOrEmpty(specific) ? id : specific, type));
            return this;
        }
        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
        {
            foreach (var p in products) m_Products.Add(p);
            return this;
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return instance; }

        /// <summary>
        /// Mac players get the AppleAppStore ids here, so an id given only under MacAppStore.Name
        /// is never used. In Unity the Mac App Store has a store name of its own. On any platform
        /// other than Android, iPhone or Mac, this is null, and AddProduct then keeps the plain id.
        /// </summary>
        internal static string StoreName
        {
            get
            {
                if (Application.platform == RuntimePlatform.Android) return GooglePlay.Name;
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) return AppleAppStore.Name;
                return null;
            }
        }

        /// <summary>
        /// TESTS ONLY: the next purchase is paid, reaching ProcessPurchase with a receipt, instead of failing
        /// with PaymentDeclined. Nothing in the engine or the game calls it.
        /// </summary>
        public static void PayNextPurchase() { UnityPurchasing.payNext = true; }
    }

    public static class UnityPurchasing
    {
        internal static bool payNext;
        private static int transactions;
        private static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

        static UnityPurchasing()
        {
            World.frameHooks.Add(Run);
            World.resetHooks.Add(() => { pending.Clear(); payNext = false; });
        }

        /// <summary>Sets the store up; on the next frame the listener gets OnInitialized with the products (OnInitializeFailed(NoProductsAvailable) when there are none).</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products.Select(d => new Product(d)).ToList());
            Later(() =>
            {
                if (store.list.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }

        /// <summary>
        /// Empty in this stub: it clears nothing, unlike Unity, which clears the store's record of
        /// transactions.
        /// </summary>
        public static void ClearTransactionLog() { }

        internal static void Later(Action action) { pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action)); }

        private static void Run()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.Key >= Time.frameCount) continue;
                pending.Remove(p);
                try { p.Value(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static string NextTransactionId() { return "stand-in-" + (++transactions).ToString("D6"); }

        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
        {
            private readonly IStoreListener listener;
            internal readonly List<Product> list;
            private readonly ProductCollection collection;
            private Product inProgress;
            private readonly List<Product> unconfirmed = new List<Product>();

            public Store(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                list = products;
                collection = new ProductCollection(list);
            }

            public ProductCollection products { get { return collection; } }
            public T GetExtension<T>() where T : IStoreExtension { return this is T ext ? ext : default(T); }

            public void InitiatePurchase(string productId) { InitiatePurchase(productId, null); }
            public void InitiatePurchase(string productId, string payload)
            {
                var product = collection.WithID(productId);
                if (product == null)
                {
                    product = new Product(new ProductDefinition(productId, ProductType.Consumable)) { availableToPurchase = false };
                }
                InitiatePurchase(product, payload);
            }
            public void InitiatePurchase(Product product) { InitiatePurchase(product, null); }

            /// <summary>Answered on the next frame: declined, unless a test asked for the next purchase to be paid.</summary>
            public void InitiatePurchase(Product product, string payload)
            {
                if (inProgress != null)
                {
                    Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }
                if (product == null || !product.availableToPurchase || !list.Contains(product))
                {
                    Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                inProgress = product;
                var paid = payNext;
                payNext = false;
                Later(() =>
                {
                    inProgress = null;
                    if (!paid)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    var tx = NextTransactionId();
                    product.transactionID = tx;
                    product.receipt = new JObject
                    {
                        ["Store"] = "fake",
                        ["TransactionID"] = tx,
                        ["ProductId"] = product.definition.id,
                        ["Payload"] = new JObject { ["productId"] = product.definition.storeSpecificId, ["transactionId"] = tx, ["developerPayload"] = payload ?? "" }.ToString(Newtonsoft.Json.Formatting.None)
                    }.ToString(Newtonsoft.Json.Formatting.None);
                    if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) unconfirmed.Add(product);
                });
            }

            public void ConfirmPendingPurchase(Product product) { unconfirmed.Remove(product); }

            /// <summary>
            /// The products are added and success is reported on the next frame. This stub never
            /// calls failCallback and never contacts a store, unlike Unity, which can report a
            /// failure.
            /// </summary>
            public void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback)
            {
                foreach (var d in products) if (collection.WithID(d.id) == null) list.Add(new Product(d));
                Later(() => { if (successCallback != null) successCallback(); });
            }

            /// <summary>Nothing to restore: this store keeps no earlier non-consumable purchases.</summary>
            public void RestoreTransactions(Action<bool> callback) { Later(() => { if (callback != null) callback(true); }); }

            /// <summary>
            /// Success always arrives on the next frame, with an empty receipt string, unlike
            /// Unity, which asks the App Store for a fresh receipt and can call errorCallback.
            /// </summary>
            public void RefreshAppReceipt(Action<string> successCallback, Action errorCallback)
            {
                Later(() => { if (successCallback != null) successCallback(""); });
            }
        }
    }
}
