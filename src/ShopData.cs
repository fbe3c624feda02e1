/*
 * Serializable shop entry: item and payment types, goods id and quantity, price, text keys and
 * per-store SKU strings.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopData {
	public int id;
	public GTypes itemType;
	public int goodsID;
	public int goodsQty;
	public GTypes payType;
	public int price;
	public string titleKey = string.Empty;
	public string contentKey = string.Empty;
	public string gameSKU = string.Empty;
	public string googleSKU = string.Empty;
	public string appleSKU = string.Empty;
}
