// Stand-in for Unity IAP (UnityEngine.Purchasing): a store whose catalog prices the game's products in TL.
// Every purchase comes back unpaid through OnPurchaseFailed, unless a test has approved it beforehand with
// FakeStore.ApproveNextPurchase, which only the Tests assembly can reach.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityStub;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { }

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
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class IDs : Dictionary<string, string>
    {
        public new void Add(string id, string store)
        {
            this[store] = id;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store-specific ID is always the GooglePlay entry, or the product ID when there
            // is none; Unity IAP picks the entry for the store actually in use.
            products.Add(new ProductDefinition(id, storeIDs.TryGetValue(GooglePlay.Name, out string storeId) ? storeId : id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly string storeSpecificId;
        internal readonly ProductType type;

        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public readonly string localizedPriceString;
        public readonly decimal localizedPrice;

        internal ProductMetadata(decimal price)
        {
            localizedPrice = price;
            localizedPriceString = "₺" + price.ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ',');
        }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        /// <summary>
        /// Every product is always available here; in Unity IAP this flag comes from the store.
        /// </summary>
        public readonly bool availableToPurchase = true;

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    public class ProductCollection
    {
        public readonly Product[] all;

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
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

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            FakeStore store = new FakeStore(listener, builder.products);
            // OnInitialized runs at once, inside Initialize, and OnInitializeFailed is never
            // called, whereas Unity IAP initializes asynchronously.
            listener.OnInitialized(store, store);
        }
    }

    internal class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        const decimal NonConsumablePrice = 14.99m;
        static readonly decimal[] ConsumablePrices = { 4.99m, 9.99m, 19.99m, 39.99m, 79.99m, 149.99m };
        static readonly List<string> approved = new List<string>();

        readonly IStoreListener listener;

        static FakeStore()
        {
            Engine.Resetting += approved.Clear;
        }

        internal static void ApproveNextPurchase(string productId)
        {
            approved.Add(productId);
        }

        internal FakeStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            int consumables = 0;
            // Prices are fixed rather than fetched from a store: every non-consumable costs 14.99
            // and consumables take the table in catalog order, so the seventh consumable wraps
            // back to 4.99.
            products = new ProductCollection(definitions.Select(d => new Product(d,
                new ProductMetadata(d.type == ProductType.NonConsumable ? NonConsumablePrice : ConsumablePrices[consumables++ % ConsumablePrices.Length]))).ToArray());
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (approved.Remove(product.definition.id))
            {
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
