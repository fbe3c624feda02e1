using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the shop list from the data manager's shop item pack on every enable and destroys it on
/// disable.
/// </summary>
public class UIShopScrollView : MonoBehaviour
{
    public GameObject goShopItemSeperator;
    public GameObject goShopItemStoreGoods;
    public GameObject goShopItemInappGoods;
    public GameObject goShopItemCoinAds;

    private List<Transform> gridChildList;
    public UIGrid grid { get; private set; }

    void OnDisable()
    {
        if (null != gridChildList)
        {
            for(int i = 0; i < gridChildList.Count; ++i)
            {
                Destroy(gridChildList[i].gameObject);
            }
            gridChildList.Clear();

            gridChildList = null;
            grid = null;
        }
    }

    /// <summary>
    /// Unlike the settings list, this rebuilds on every enable, which relies on OnDisable having
    /// destroyed the previous rows.
    /// </summary>
    void OnEnable()
    {
        grid = GTools.GetComponentInChildren<UIGrid>(gameObject);
        var main = Singleton<GApp>.instance;
        foreach (var pair in main.dataManager.shopItemPack)
        {
            var item = pair.Value;
            // An item type not handled by InstantiateGridItem yields null here.
            var go = InstantiateGridItem(item);

            grid.AddChild(go.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }

        var scrollView = grid.GetComponentInParent<UIScrollView>();
        scrollView.ResetPosition();
        grid.Reposition();

        // Captured after Reposition so OnDisable destroys exactly these rows.
        gridChildList = grid.GetChildList();
    }

    /// <summary>
    /// Picks the template by itemType and calls Ready on the matching component; any other item
    /// type returns null.
    /// </summary>
    public GameObject InstantiateGridItem(ShopData shopData)
    {
        GameObject go = null;
        if (GTypes.eShopItemSeperator == shopData.itemType)
        {
            go = Instantiate(goShopItemSeperator);
            NGUITools.SetActive(go, true);

            var ui = GTools.GetComponentInChildren<UIShopSeperatorItem>(go);
            ui.Ready(shopData);
        }
        else if (GTypes.eShopItemStoreGoods == shopData.itemType)
        {
            go = Instantiate(goShopItemStoreGoods);
            NGUITools.SetActive(go, true);

            var ui = GTools.GetComponentInChildren<UIShopStoreItem>(go);
            ui.Ready(shopData);
        }
        else if (GTypes.eShopItemAds == shopData.itemType)
        {
            go = Instantiate(goShopItemCoinAds);
            NGUITools.SetActive(go, true);

            var ui = GTools.GetComponentInChildren<UIShopAdsItem>(go);
            ui.Ready(shopData);
        }

        return go;
    }
}
