/*
 * Registers each id as a consumable product with Unity IAP, shows a loading object until
 * initialization succeeds or fails, and starts purchases requested by Shop. A completed purchase
 * maps the product id to its index in ids, adds the packageValues amount at that index to the
 * stored bullet count, and refreshes the home scene texts. The store controller and extensions are
 * static, so a later instance skips initialization once they are set.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppPurchase : MonoBehaviour, IStoreListener
{
    public GameObject loading;
    public static string[] ids = {
        "heroshd20k",
        "heroshd50k",
        "heroshd100k",
        "heroshd200k",
        "heroshd449k",
        "heroshd1m"
    };

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Parallel to ids: packageValues[i] bullets are granted for ids[i], so both arrays must keep
    /// the same order and length.
    /// </summary>
    private long[] packageValues = {20000,50000,100000,200000,449000,1000000};
    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        loading.SetActive(true);
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var item in ids)
        {
            builder.AddProduct(item, ProductType.Consumable);
        }
        // Initialization is asynchronous; OnInitialized or OnInitializeFailed is called later and
        // hides the loading object.
        UnityPurchasing.Initialize(this, builder);
    }
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        loading.SetActive(false);
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        loading.SetActive(false);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // For example, a purchase of ids[2] gives pos 2 and adds packageValues[2], which is
        // 100000, to the saved count.
        var pos = Array.IndexOf(ids, args.purchasedProduct.definition.id);
        if (pos >= 0)
        {
            HomeScene.SetUserBullet(HomeScene.GetUserBullet() + packageValues[pos]);
            HomeScene.Instance.UpdateBullet();

        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Returns Complete even for unrecognized ids, so the store treats every purchase as
        // finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
