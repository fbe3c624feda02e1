using UnityEngine;

/// <summary>
/// Shop header row that shows a localized title.
/// </summary>
public class UIShopSeperatorItem : MonoBehaviour
{
    public UILabel titleLabel;

    public ShopData shopData { get; private set; }

    public void Ready(ShopData thatShopData)
    {
        shopData = thatShopData;

        var main = Singleton<GApp>.instance;
        // The title comes from titleKey, while the other shop rows use contentKey.
        titleLabel.text = main.dataManager.GetLang(shopData.titleKey);
    }
}
