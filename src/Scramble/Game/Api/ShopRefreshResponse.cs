/*
 * Applies a soul shop refresh reply. Execute clears and refills the pooled user data and card shop
 * list, then stores the three refresh values as a single new ShopRefreshData.
 * ShopInformationResponse builds the same record, so either reply leaves the refresh slot with one
 * entry.
 */
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib;
using Scramble.Lib.Api;

using Boo.Lang;
using Norberex;


namespace Scramble.Game.Api{
	/// <summary>
	/// ショップ情報取得API用レスポンスパラメータクラス
	/// </summary>
	[System.Serializable]
	public class ShopRefreshResponse : AbstractApiResponse{
		[SerializeField] public UserData                user;
		[SerializeField] public ShopCardData[]          card_shop;
		[SerializeField] public int                     soul_shop_refresh_currency_type;
		[SerializeField] public int                     soul_shop_refresh_price;
		[SerializeField] public int                     soul_shop_refresh_limit;
		
		public override void Execute() {
			var pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.UserData);
			pool.Clear(ServerDataPool.eDataType.ShopCardData);
			// Cleared before the new record is added, which matters because ShopRefreshData has no
			// key and matches every search, so an older entry could be found instead.
			pool.Clear(ServerDataPool.eDataType.ShopRefreshData);
			pool.AddData(ServerDataPool.eDataType.UserData,         this.user);
			pool.AddData(ServerDataPool.eDataType.ShopCardData,     this.card_shop);
			
			ShopRefreshData refreshData = new ShopRefreshData();
			refreshData.soul_shop_refresh_price = this.soul_shop_refresh_price;
			refreshData.soul_shop_refresh_limit = this.soul_shop_refresh_limit;
			refreshData.soul_shop_refresh_currency_type = this.soul_shop_refresh_currency_type;
			pool.AddData(ServerDataPool.eDataType.ShopRefreshData, refreshData);
		}
    }
}
