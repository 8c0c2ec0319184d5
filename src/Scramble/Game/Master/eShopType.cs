namespace Scramble.Game.Master
{
	/// <summary>
	/// ShopExchangeData.shop_type: the shop's tab index plus one.
	/// </summary>
	public enum eShopType
	{
		Normal = 1,
		Event = 2,
	}
}
