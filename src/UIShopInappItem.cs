using UnityEngine;

using Result = VoxelBusters.NativePlugins.Result;
using BillingResult = VoxelBusters.NativePlugins.BillingResult;
using BillingTransaction = VoxelBusters.NativePlugins.BillingTransaction;

/// <summary>
/// Holds the shop data for an in-app item row; it has no display logic.
/// </summary>
public class UIShopInappItem : MonoBehaviour
{
    public ShopData shopData { get; private set; }

    public void Ready(ShopData thatShopData)
    {
        shopData = thatShopData;
    }
}
