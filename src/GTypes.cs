/// <summary>
/// Every typed key the game resolves by name through GTypeManager: dice kinds, play modes, title menu
/// entries, resolution tiers and shop row kinds.
/// </summary>
public enum GTypes
{
	eUnkown,

	eDiceCoin,
	eDiceD3,
	eDiceD4,
	eDiceD6,
	eDiceD8,
	eDiceD10,
	eDiceD12,
	eDiceD20,
	eDiceD90,
	eDiceD100,

	ePlayMenu,
	ePlayQuickDice,
	ePlayPhysicsDice,
	ePlayDiceTower,

	eMenuQuickDice,
	eMenuPhysicalDice,
	eMenuDiceTower,
	eMenuShop,
	eMenuSetting,
	eMenuCredits,

	eResolutionHigh,
	eResolutionMedium,
	eResolutionLow,

	eShopItemSeperator,
	eShopItemStoreGoods,
	eShopItemAds,
}
