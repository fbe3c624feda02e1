using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Remove-ads purchase row; it polls the billing manager until the product price is known.
/// </summary>
public class UIShopStoreItem : MonoBehaviour
{
    public UILabel contentLabel;
    public UILabel priceLabel;

    private IEnumerator coroutinePrice;

    public ShopData shopData { get; private set; }
    public bool hasStoreInfo { get; private set; }

    /// <summary>
    /// A price poll that was interrupted by disabling is resumed from the same coroutine; after it
    /// finishes, coroutinePrice is null and nothing restarts.
    /// </summary>
    private void OnEnable()
    {
        if (null != coroutinePrice)
        {
            StartCoroutine(coroutinePrice);
        }
    }

    public void Ready(ShopData thatShopData)
    {
        shopData = thatShopData;
        var main = Singleton<GApp>.instance;
        contentLabel.text = main.dataManager.GetLang(shopData.contentKey);

        priceLabel.text = string.Format("{0}", ".");
        coroutinePrice = CoroutineStorePrice();
        StartCoroutine(coroutinePrice);
    }

    /// <summary>
    /// Animates loading dots until the product is available for purchase, then shows its price or
    /// the applied text if a receipt exists.
    /// </summary>
    private IEnumerator CoroutineStorePrice()
    {
        var main = Singleton<GApp>.instance;
        priceLabel.text = string.Empty;

        while (true)
        {
            var product = main.billingManager2.GetProductByID("remove_ads");
            if ((null != product)
                && product.availableToPurchase)
            {

                priceLabel.text = (!product.hasReceipt)
                    ? product.metadata.localizedPriceString
                    : main.dataManager.GetLang(GKeys.NK_SHOP_GOODS_APPLIED);
                hasStoreInfo = true;
                break;
            }

            // Keeps the dots cycling: after 6 characters the label clears and the dots start
            // again.
            if (6 <= priceLabel.text.Length)
            {
                priceLabel.text = string.Empty;
            }

            priceLabel.text += ".";
            yield return new WaitForSeconds(0.7f);
        }

        coroutinePrice = null;
    }

    public void OnClickBuy()
    {
        // Buying is ignored until the price poll has found the product.
        if (false == hasStoreInfo)
        {
            return;
        }

        var main = Singleton<GApp>.instance;
        var product = main.billingManager2.GetProductByID("remove_ads");
        // A product that already has a receipt is not bought again.
        if (false == product.hasReceipt)
        {
            var playingUI = GetComponentInParent<UIRootPlaying>();
            // The wall stays open until the shop panel's purchase handler closes it.
            playingUI.wallPanel.TryOpen();

            main.billingManager2.BuyProductID("remove_ads");
        }
    }
}
