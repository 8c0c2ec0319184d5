using System;
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	//課金陳列用の商品データ
	/// <summary>
	/// ストーンパック(課金商品)データ
	/// </summary>
	[System.Serializable]
	public class ShopStoneData : AbstractData
	{
		/// <summary>
		/// 商品一覧
		/// </summary>
		public enum ItemList: int 
		{
			/// <summary>
			/// 赤ストーン
			/// </summary>
			Stone = ShopStoneData.typeStone,
			/// <summary>
			/// 月間パス
			/// </summary>
			Pass = ShopStoneData.typePass,
			/// <summary>
			/// パック
			/// </summary>
			Pack = ShopStoneData.typePack,
		}
		/// <summary>
		/// 赤ストーンの項目
		/// </summary>
		public const int typeStone = 0;
		/// <summary>
		/// パス
		/// </summary>
		public const int typePass = 1;
		/// <summary>
		/// 課金商品
		/// </summary>
		public const int typePack = 2;
		/// <summary>
		/// アイテム
		/// </summary>
		public const int typeItem = 3;
		/// <summary>
		/// Storeのid
		/// </summary>
		[SerializeField]
		public int id;
		/// <summary>
		/// プラットフォーム
		/// </summary>
		[SerializeField]
		public string platform;
		/// <summary>
		/// 種別 0:stone/1:pass/2:pack/3:item
		/// 意味は上記参照
		/// </summary>
		[SerializeField]
		public int shop_type;
		/// <summary>
		/// ショップID
		/// </summary>
		[SerializeField]
		public int shop_id;
		/// <summary>
		/// ストアID
		/// </summary>
		[SerializeField]
		public string product_id;
		/// <summary>
		/// 商品名
		/// </summary>
		[SerializeField]
		public string description;
		/// <summary>
		/// 価格
		/// </summary>
		[SerializeField]
		public int yen;
		/// <summary>
		/// 数量
		/// </summary>
		[SerializeField]
		public int quantity;
		/// <summary>
		/// 無償分の数量
		/// </summary>
		[SerializeField]
		public int free_quantity;
		/// <summary>
		/// セールフラグ
		/// </summary>
		[SerializeField]
		public bool is_sale;
		/// <summary>
		/// 購入制限
		/// </summary>
		[SerializeField]
		public int buy_limit;
		/// <summary>
		/// バナーＩＭＧＵＲＩ
		/// </summary>
		[SerializeField]
		public string image_path;
		/// <summary>
		/// newフラグ
		/// </summary>
		[SerializeField]
		public bool is_new;
		/// <summary>
		/// trueで表示
		/// </summary>
		[SerializeField]
		public bool is_show;
		/// <summary>
		/// 通貨の種類
		/// </summary>
		[SerializeField]
		public int currency_type;
		/// <summary>
		/// ショッピング開始日
		/// </summary>
		[SerializeField]
		public long started_at;
		/// <summary>
		/// ショッピング終了日
		/// </summary>
		[SerializeField]
		public long finished_at;
		/// <summary>
		/// キーの取得
		/// </summary>
		/// <value>The primary key.</value>
		public override string PrimaryKey
		{
			// The key is the store id as text, not product_id.
			get { return id.ToString(); }
		}
		/// <summary>
		/// ショッピング開始日の取得
		/// </summary>
		public DateTime Open_At_Date
		{
			get
			{
				// started_at is Unix time, converted for the label showing when buying opens.
				return UnixTime.FromUnixTime(started_at);
			}
		}
		/// <summary>
		/// ショッピング終了日の取得
		/// </summary>
		public DateTime Closed_At_Date
		{
			get
			{
				// finished_at is converted the same way as started_at.
				return UnixTime.FromUnixTime(finished_at);
			}
		}
		/// <summary>
		/// 取得したvalueが合致するか判定する
		/// </summary>
		/// <returns><c>true</c>, if match was ised, <c>false</c> otherwise.</returns>
		/// <param name="searchObject">Search object.</param>
		/// <param name="obj">Object.</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			// Only "id" is handled; other search names give false.
			bool isMatch = false;

			switch(searchObject)
			{
			case "id":
				// obj must be a boxed int, or the unboxing cast throws InvalidCastException.
				isMatch = (((int)obj == id) ? true : false);
				break;
			default:
				break;
			}
			return isMatch;
		}
	}
}
