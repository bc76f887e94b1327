// Stand-in for Unity IAP and the store's billing service: it declines every payment.
using System.Collections.Generic;

namespace UnityEngine.Purchasing;

public enum ProductType
{
    Consumable
}

public enum PurchaseProcessingResult
{
    Complete
}

public enum PurchaseFailureReason
{
    PaymentDeclined
}

public enum InitializationFailureReason
{
    PurchasingUnavailable
}

public interface IExtensionProvider
{
}

public interface IStoreController
{
    ProductCollection products { get; }
    void InitiatePurchase(Product product);
}

public interface IStoreListener
{
    void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
    void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
}

public class StandardPurchasingModule
{
    public static StandardPurchasingModule Instance() => new();
}

public class ConfigurationBuilder
{
    internal ProductCollection products = new();

    public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new();

    public void AddProduct(string id, ProductType type) => products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
}

public class ProductDefinition
{
    public string id, storeSpecificId;
}

public class Product
{
    public ProductDefinition definition;
    /// <summary>
    /// Always true here, whereas the real store reports it per product.
    /// </summary>
    public bool availableToPurchase => true;
}

public class ProductCollection
{
    internal List<Product> all = new();

    public Product WithID(string id) => all.Find(p => p.definition.id == id);
}

public class PurchaseEventArgs
{
    public Product purchasedProduct;
}

public static class UnityPurchasing
{
    // Only a test's own call sets it.
    internal static bool paid;

    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
    {
        var store = new Store(listener, builder.products);
        // OnInitialized comes at the start of the next Engine.Frame and never fails, whatever the
        // builder holds.
        Engine.later.Add(() => listener.OnInitialized(store, store));
    }

    class Store(IStoreListener listener, ProductCollection products) : IStoreController, IExtensionProvider
    {
        public ProductCollection products { get; } = products;

        public void InitiatePurchase(Product product)
        {
            if (paid)
            {
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
