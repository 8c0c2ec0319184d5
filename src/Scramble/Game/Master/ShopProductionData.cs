using UnityEngine;
using System;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	/// <summary>
	/// Product row with a price, up to five detail ids and its own discount window.
	/// </summary>
	[System.Serializable]
	/// <summary>
	/// Shop production data.
	/// </summary>
	public class ShopProductionData : AbstractData 
	{
		/// <summary>
		/// 商品ID
		/// </summary>
		[SerializeField]
		public int product_id;
		/// <summary>
		/// 商品タイプ
		/// </summary>
		[SerializeField]
		public int product_type;
		/// <summary>
		/// 商品の名前
		/// </summary>
		[SerializeField]
		public string name;
		/// <summary>
		/// 商品の説明文
		/// </summary>
		[SerializeField]
		public string description;
		/// <summary>
		/// アイコン名
		/// </summary>
		[SerializeField]
		public string icon_name;
		/// <summary>
		/// 通貨の種類
		/// </summary>
		[SerializeField]
		public string currency_type;
		/// <summary>
		/// イベントID
		/// </summary>
		[SerializeField]
		public int event_id;
		/// <summary>
		/// 商品の価格
		/// </summary>
		[SerializeField]
		public int cost;
		/// <summary>
		/// 商品の詳細ID1
		/// </summary>
		[SerializeField]
		public int product_detail_id1;
		/// <summary>
		/// 商品の詳細ID2
		/// </summary>
		[SerializeField]
		public int product_detail_id2;
		/// <summary>
		/// 商品の詳細ID3
		/// </summary>
		[SerializeField]
		public int product_detail_id3;
		/// <summary>
		/// 商品の詳細ID4
		/// </summary>
		[SerializeField]
		public int product_detail_id4;
		/// <summary>
		/// 商品の詳細ID5
		/// </summary>
		[SerializeField]
		public int product_detail_id5;
		/// <summary>
		/// 商品の発売日
		/// </summary>
		[SerializeField]
		public int opened_at;
		/// <summary>
		/// 商品の販売終了日
		/// </summary>
		[SerializeField]
		public int closed_at;
		/// <summary>
		/// 値引情報
		/// </summary>
		[SerializeField]
		public ShopBargainData product_bargain;
		/// <summary>
		/// 残り個数
		/// </summary>
		[SerializeField]
		public int quantity;

		/// <summary>
		/// Masterのキー(product_id)を返す.
		/// </summary>
		/// <value>The primary key.</value>
		public override string PrimaryKey
		{
			// The key is product_id as text.
			get { return product_id.ToString(); }
		}
		/// <summary>
		/// 商品価格
		/// </summary>
		/// <value>The price.</value>
		public int price
		{
			get
			{
				// price returns cost unchanged; the product_bargain rate is not applied here.
				return cost;
			}
		}
		/// <summary>
		/// この商品の販売日
		/// </summary>
		public DateTime Open_At_Date
		{
			get
			{
				// opened_at is an int and is widened to long before conversion, so values are
				// limited to the int range.
				return UnixTime.FromUnixTime(opened_at);
			}
		}
		/// <summary>
		/// この商品の販売終了日
		/// </summary>
		public DateTime Closed_At_Date
		{
			get
			{
				// closed_at is an int, like opened_at.
				return UnixTime.FromUnixTime(closed_at);
			}
		}
		/// <summary>
		/// 取得したvalueが合致するか判定する
		/// </summary>
		/// <returns><c>true</c> if this instance is match the specified searchObject obj; otherwise, <c>false</c>.</returns>
		/// <param name="searchObject">Search object.</param>
		/// <param name="obj">Object.</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			// Only "product_id" is handled; other search names give false.
			bool isMatch = false;

			switch(searchObject)
			{
			// This class searches by "product_id", not "id". obj must be a boxed int.
			case "product_id":
				isMatch = (((int)obj == product_id) ? true : false);
				break;
			default:
				break;
			}
			return isMatch;
		}
		/// <summary>
		/// 値引き情報
		/// </summary>
		[System.Serializable]
		public struct ShopBargainData
		{
			/// <summary>
			/// 値引ID
			/// </summary>
			[SerializeField]
			public int bargain_id;
			/// <summary>
			/// 値引率
			/// </summary>
			[SerializeField]
			public int rate;
			/// <summary>
			/// 値引き販売開始時間
			/// </summary>
			[SerializeField]
			public long started_at;
			/// <summary>
			/// 値引き販売終了時間
			/// </summary>
			[SerializeField]
			public long finished_at;
			/// <summary>
			/// 割り引きの開始時間
			/// </summary>
			/// <value>The started at date.</value>
			public DateTime Started_At_Date
			{
				get
				{
					// The discount times are long and are converted the same way as the product
					// dates.
					return UnixTime.FromUnixTime(started_at);
				}
			}
			/// <summary>
			/// 割引きの終了時間
			/// </summary>
			/// <value>The finished at date.</value>
			public DateTime Finished_At_Date
			{
				get
				{
					return UnixTime.FromUnixTime(finished_at);
				}
			}
		}
	}
}
