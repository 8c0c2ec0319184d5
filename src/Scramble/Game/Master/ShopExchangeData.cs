/*
 * Holds one exchange shop with its currency, image paths, open window and nested product list. The
 * open and close dates convert the stored Unix times on every read. GetProductDataForOrder and
 * GetShopExchangeDataForOrder sort by order ascending and pick by position, falling back to the
 * first entry when the position is past the end. The static GetData and GetDataAll read the
 * ShopExchangeData list from ServerDataPool.
 */
using System;
using UnityEngine;
using Scramble.Lib.Util;
using System.Linq;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[Serializable]
	public class ShopExchangeData : AbstractData
	{
		[SerializeField] public int id;
		[SerializeField] public int shop_type;
		[SerializeField] public int currency_type;
		[SerializeField] public int currency_item_id;
		[SerializeField] public string currency_item_image_path;
		[SerializeField] public int currency_item_count;
		[SerializeField] public string title;
		[SerializeField] public int order;
		[SerializeField] public string image_path;
		[SerializeField] public string banner_path;
		[SerializeField] public long started_at;
		[SerializeField] public long finished_at;
		[SerializeField] public ShopExchangeProductData[] shop_exchange_products;

		public ShopExchangeData() {}

		// プロパティ.
		public eShopType shop_type_enum{get{ return (eShopType)this.shop_type; }}
		public DateTime Open_At_Date
		{
			get{ return UnixTime.FromUnixTime( this.started_at ); }
		}
		public DateTime Closed_At_Date
		{
			get{ return UnixTime.FromUnixTime( this.finished_at ); }
		}

		public override string PrimaryKey
		{
			get{ return this.id.ToString(); }
		}
		public override bool IsMatch(string searchObject, object obj)
		{
			switch (searchObject)
			{
			case "id":
				// obj must be a string: "7" matches id 7, while a boxed int throws
				// InvalidCastException.
				return this.PrimaryKey == (string)obj ? true : false;
			}
			return false;
		}

		public ShopExchangeProductData GetProductDataForOrder( int order ) {
			// The argument is a position in the list sorted by order, not an order value. With
			// orders 10, 20 and 30, passing 1 gives the 20 product, and passing 3 falls back to
			// the 10 one. OrderBy is stable, so equal orders keep array order.
			ShopExchangeProductData[] productsOrderList = shop_exchange_products.OrderBy(x => x.order).ToArray();
			if ( productsOrderList.Length - 1 < order ) {
				// Both branches index the sorted array, so it needs at least one product and a
				// non-negative position.
				return productsOrderList[0];
			}
			return productsOrderList[order];
		}

		#region static method.
		public static ShopExchangeData GetData(int id)
		{
			ShopExchangeData[] shopExchangeData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.ShopExchangeData ).GetDataAll<ShopExchangeData>();
			// FirstOrDefault gives null when no shop has the id.
			return shopExchangeData.FirstOrDefault(x => x.id == id);
		}
		public static ShopExchangeData[] GetDataAll()
		{
			return ServerDataPool.Instance.GetList( ServerDataPool.eDataType.ShopExchangeData ).GetDataAll<ShopExchangeData>();
		}

		public static ShopExchangeData GetShopExchangeDataForOrder(ShopExchangeData[] data, int index) {
			
			// order順にソート
			ShopExchangeData[] orderd = data.OrderBy(x => x.order).ToArray();

			// オーダーを超えた数指定だった時は一番小さいorderのデータを返す
			if ( orderd.Length - 1 < index ) {
				return orderd[0];
			}

			return orderd[index];
		}
		#endregion
	}

}
