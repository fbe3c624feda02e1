/*
 * Wraps Unity IAP for a single non-consumable product, remove_ads. Ready starts asynchronous store
 * initialization, and OnInitialized stores the controller and extensions in static fields that
 * every method checks through IsInitialized. Purchases are started by BuyProductID, and their
 * outcome is reported later through the onProcessPurchase event.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class GBillingManager2 : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static fields are shared by every instance. They stay null until OnInitialized runs, and
    /// stay null forever if initialization fails.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Receives a success flag and the product id. It starts with a no-op handler, so it is never
    /// null unless cleared.
    /// </summary>
    public event Action<bool, string> onProcessPurchase = (a, b) => { };

    public void Ready()
    {
        if (IsInitialized())
            return;

        var module = StandardPurchasingModule.Instance();

        var builder = ConfigurationBuilder.Instance(module);
        // Registers the same store id for both the Apple and Google stores.
        builder.AddProduct("remove_ads", ProductType.NonConsumable, new IDs
        {
            {"remove_ads", AppleAppStore.Name },
            {"remove_ads", GooglePlay.Name },
        });

        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Returns null before initialization, and also when the store does not know the id.
    /// </summary>
    public Product GetProductByID(string productId)
    {
        if (IsInitialized())
        {
            return m_StoreController.products.WithID(productId);
        }
        return null;
    }

    /// <summary>
    /// Starts a purchase only when the store is initialized and the product can be bought.
    /// Exceptions are swallowed, so a failed start produces no event.
    /// </summary>
    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                if (null != product && product.availableToPurchase)
                {
                    m_StoreController.InitiatePurchase(product);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Acts only on iPhone and macOS players. Elsewhere it does nothing, and the restore result is
    /// ignored.
    /// </summary>
    public void RestorePurchases()
    {
        if (false == IsInitialized())
            return;

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions(result => { });
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    /// <summary>
    /// Returns Complete, so the store finalizes the transaction as soon as listeners have been
    /// told.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (null != onProcessPurchase)
            onProcessPurchase(true, args.purchasedProduct.definition.id);

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Raises the same event with false and the id of the failed product.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (null != onProcessPurchase)
            onProcessPurchase(false, product.definition.id);
    }
}
