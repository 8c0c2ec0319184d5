/*
 * Takes in the full shop listing. Execute clears every shop slot in ServerDataPool and refills it
 * from the reply: the daily items first get derived sort fields, and the three soul shop refresh
 * fields are packed into one new ShopRefreshData. CheckNew then reads the stone, gold, item,
 * premium and pack lists back from the pool to update the device's shop badge data. It loads the
 * saved badge data, flags each entry marked is_new, replaces each shop's stored id list using the
 * current ids, and saves once at the end. The pool must be filled before CheckNew runs, because
 * CheckNew reads the pool and not this object's fields.
 */
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib;
using Scramble.Lib.Api;
using Scramble.Lib.Device;

using Boo.Lang;
using Norberex;


namespace Scramble.Game.Api{
	/// <summary>
	/// ショップ情報取得API用レスポンスパラメータクラス
	/// </summary>
	[System.Serializable]
	public class ShopInformationResponse : AbstractApiResponse{
		[SerializeField] public UserData                user;
		[SerializeField] public ShopBannerData[]        banners;
		[SerializeField] public ShopStoneData[]         stones;
		[SerializeField] public ShopPackData[]          packs;
		[SerializeField] public ShopGoldData[]          golds;
		[SerializeField] public ShopItemData[]          items;
		[SerializeField] public ShopPremiumData         premium_shops;
		[SerializeField] public ShopCardData[]          card_shop;
		[SerializeField] public int                     soul_shop_refresh_currency_type;
		[SerializeField] public int                     soul_shop_refresh_price;
		[SerializeField] public int                     soul_shop_refresh_limit;
		[SerializeField] public ShopDailyData[]         daily_shop;
		
		public override void Execute() {
			var pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.UserData);
			pool.Clear(ServerDataPool.eDataType.ShopBannerData);
			pool.Clear(ServerDataPool.eDataType.ShopStoneData);
			pool.Clear(ServerDataPool.eDataType.ShopPackData);
			pool.Clear(ServerDataPool.eDataType.ShopGoldData);
			pool.Clear(ServerDataPool.eDataType.ShopItemData);
			pool.Clear(ServerDataPool.eDataType.ShopPremiumData);
			// ShopPassData has no field of its own; it is refilled below from
			// premium_shops.passes.
			pool.Clear(ServerDataPool.eDataType.ShopPassData);
			pool.Clear(ServerDataPool.eDataType.ShopCardData);
			pool.Clear(ServerDataPool.eDataType.ShopRefreshData);
			pool.Clear(ServerDataPool.eDataType.ShopDailyData);
			
			pool.AddData(ServerDataPool.eDataType.UserData,         this.user);
			pool.AddData(ServerDataPool.eDataType.ShopBannerData,   this.banners);
			pool.AddData(ServerDataPool.eDataType.ShopStoneData,    this.stones);
			pool.AddData(ServerDataPool.eDataType.ShopPackData,     this.packs);
			pool.AddData(ServerDataPool.eDataType.ShopGoldData,     this.golds);
			pool.AddData(ServerDataPool.eDataType.ShopItemData,     this.items);
			pool.AddData(ServerDataPool.eDataType.ShopPremiumData,  this.premium_shops);
			pool.AddData(ServerDataPool.eDataType.ShopPassData,     this.premium_shops.passes);
			pool.AddData(ServerDataPool.eDataType.ShopCardData,     this.card_shop);
			
			// Fills sort_currency and sort_price on each daily item before it is pooled. An item
			// whose currency_type equals its currency_compensation_stone is sorted as
			// currency_stone. A stone price is scaled by stone_to_gold, and any other currency
			// keeps its price. For example, price 5 with stone_to_gold 100 gives sort_price 500.
			foreach (ShopDailyData daily in daily_shop){
				if (daily.currency_type == daily.currency_compensation_stone){
					daily.sort_currency = daily.currency_stone;
				}else{
					daily.sort_currency = daily.currency_type;
				}
				if (daily.sort_currency == daily.currency_stone){
					daily.sort_price = daily.price * daily.stone_to_gold;
				}else{
					daily.sort_price = daily.price;
				}
			}
			
			// Added only after the loop, so the pool receives the daily items with their sort
			// fields already set.
			pool.AddData(ServerDataPool.eDataType.ShopDailyData, daily_shop);
			
			// The three refresh fields become one record; ShopRefreshData matches any search, so
			// this single object is the whole slot.
			ShopRefreshData refreshData = new ShopRefreshData();
			refreshData.soul_shop_refresh_price = this.soul_shop_refresh_price;
			refreshData.soul_shop_refresh_limit = this.soul_shop_refresh_limit;
			refreshData.soul_shop_refresh_currency_type = this.soul_shop_refresh_currency_type;
			pool.AddData(ServerDataPool.eDataType.ShopRefreshData, refreshData);
			
			CheckNew();
		}
		
		private void CheckNew(){
			// Loaded first because every block below reads and replaces lists in
			// DeviceManager.shopBadgeData.
			DeviceManager.LoadShopBadgeData();
			
			ShopStoneData[] stoneList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopStoneData).GetDataAll<ShopStoneData>();
			if( stoneList != null && stoneList.Length > 0 ){
				List<int> idList = new List<int>();
				
				foreach ( ShopStoneData data in stoneList ){
					// Only stones with shop_type 0 take part, both for the stored id list and for
					// the new flags; other stone entries are ignored.
					if( data.shop_type == 0 ){
						idList.Add(data.id);
					}
				}
				
				foreach ( ShopStoneData data in stoneList ){
					if(data.shop_type == 0 && data.is_new){
						DeviceManager.CheckNewStone(data.id);
					}
				}
				// The stored stone list is replaced by whatever UpdateNewIdList returns from the
				// old list and the current ids.
				DeviceManager.shopBadgeData.m_stoneShopList = DeviceManager.UpdateNewIdList(DeviceManager.shopBadgeData.m_stoneShopList, idList.ToArray());
			}
			
			ShopGoldData[] goldList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopGoldData).GetDataAll<ShopGoldData>();
			if( goldList != null && goldList.Length > 0 ){
				List<int> idList = new List<int>();
				
				foreach ( ShopGoldData data in goldList ){
					idList.Add(data.id);
				}
				
				foreach ( ShopGoldData data in goldList ){
					if(data.is_new){
						DeviceManager.CheckNewGold(data.id);
					}
				}
				DeviceManager.shopBadgeData.m_goldShopList = DeviceManager.UpdateNewIdList(DeviceManager.shopBadgeData.m_goldShopList, idList.ToArray());
			}
			
			ShopItemData[] itemList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopItemData).GetDataAll<ShopItemData>();
			if( itemList != null && itemList.Length > 0 ){
				List<int> idList = new List<int>();
				
				foreach ( ShopItemData data in itemList ){
					idList.Add(data.id);
				}
				
				foreach ( ShopItemData data in itemList ){
					if(data.is_new){
						DeviceManager.CheckNewItem(data.id);
					}
				}
				DeviceManager.shopBadgeData.m_itemShopList = DeviceManager.UpdateNewIdList(DeviceManager.shopBadgeData.m_itemShopList, idList.ToArray());
			}
			
			// Premium data is the first pooled entry. Its passes and items share one id list, and
			// both go through CheckNewPremium.
			ShopPremiumData premiumData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPremiumData).GetAtIdx(0) as ShopPremiumData;
			// Unlike the other blocks, which need a non-empty list, this one runs whenever the
			// entry exists.
			if( premiumData != null ){
				List<int> idList = new List<int>();
				
				foreach ( ShopGachaPassportData data in premiumData.passes ){
					idList.Add(data.id);
				}
				foreach ( ShopItemData data in premiumData.items ){
					idList.Add(data.id);
				}
				
				foreach ( ShopGachaPassportData data in premiumData.passes ){
					if(data.is_new){
						DeviceManager.CheckNewPremium(data.id);
					}
				}
				foreach ( ShopItemData data in premiumData.items ){
					if(data.is_new){
						DeviceManager.CheckNewPremium(data.id);
					}
				}
				DeviceManager.shopBadgeData.m_premiumShopList = DeviceManager.UpdateNewIdList(DeviceManager.shopBadgeData.m_premiumShopList, idList.ToArray());
			}
			
			ShopPackData[] packList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPackData).GetDataAll<ShopPackData>();
			if( packList != null && packList.Length > 0 ){
				List<int> idList = new List<int>();
				
				foreach ( ShopPackData data in packList ){
					idList.Add(data.id);
				}
				
				foreach ( ShopPackData data in packList ){
					if(data.is_new){
						DeviceManager.CheckNewPack(data.id);
					}
				}
				DeviceManager.shopBadgeData.m_packShopList = DeviceManager.UpdateNewIdList(DeviceManager.shopBadgeData.m_packShopList, idList.ToArray());
			}
			
			// Saved once after all five shops. A shop whose list is null or empty is skipped and
			// keeps its stored id list unchanged.
			DeviceManager.SaveShopBadgeData();
		}
    }
}
