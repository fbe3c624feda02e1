using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using VoxelBusters.NativePlugins;

/// <summary>
/// Shop screen: hides the top shop button, blurs the stage camera and listens for purchase results
/// while it is open.
/// </summary>
public class UIShopPanel : MonoBehaviour
{
    void OnDisable()
    {
        // Each step here undoes its counterpart in OnEnable, keeping the purchase handler from
        // being subscribed twice.
        var playingUI = GetComponentInParent<UIRootPlaying>();
        playingUI.topMenuPanel.ViewShopButton();

        // The app object may be gone first when the app quits.
        if (Singleton<GApp>.isQuitting) { return; }
        var main = Singleton<GApp>.instance;
        main.billingManager2.onProcessPurchase -= OnProcessPurchase;

        if (null != main.cachedPlayingStage)
        {
            main.cachedPlayingStage.cameraRig.EndBlur();
        }
    }

    void OnEnable()
    {
        var playingUI = GetComponentInParent<UIRootPlaying>();
        playingUI.topMenuPanel.SetPanelObject(gameObject);
        playingUI.topMenuPanel.HideShopButton();

        var main = Singleton<GApp>.instance;
        main.billingManager2.onProcessPurchase += OnProcessPurchase;

        if (null != main.cachedPlayingStage)
        {
            main.cachedPlayingStage.cameraRig.BeginBlur();
        }
    }

    /// <summary>
    /// Handles a purchase result from the billing manager.
    /// </summary>
    private void OnProcessPurchase(bool success, string productId)
    {
        var root = GetComponentInParent<UIRootPlaying>();
        // Closes the wall opened by the buy button whether the purchase succeeded or not,
        // balancing its open count.
        root.wallPanel.TryClose();

        if (false == success)
        {
            return;
        }

        var main = Singleton<GApp>.instance;
        var product = main.billingManager2.GetProductByID(productId);
        if (null == product)
        {
            return;
        }

        double value = (double)product.metadata.localizedPrice;
        // A new GUID is used as the analytics transaction id on each call.
        string transactionId = Guid.NewGuid().ToString();
        // Only the remove_ads product applies an effect and is logged to analytics.
        if ("remove_ads" == product.definition.id)
        {
            main.settingManager.SetRemoveAds(true);
            main.adsManager.RemoveAds();

            main.gaManager.LogTransaction(transactionId, "Store", value, 0, 0, product.metadata.isoCurrencyCode);
            main.gaManager.LogItem(transactionId, product.definition.id, product.definition.id, product.definition.id, value, 1, product.metadata.isoCurrencyCode);
        }
    }
}
