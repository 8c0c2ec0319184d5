using UnityEngine;
using System;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	/// <summary>
	/// ゴールド店舗データ
	/// </summary>
	[System.Serializable]
	public class ShopGoldData : AbstractData
	{
		/// <summary>
		/// Id
		/// </summary>
		[SerializeField]
		public int id;
		/// <summary>
		/// 商品名
		/// </summary>
		[SerializeField]
		public string name;
		/// <summary>
		/// 商品説明
		/// </summary>
		[SerializeField]
		public string description;
		/// <summary>
		/// セールフラグ
		/// </summary>
		[SerializeField]
		public bool is_sale;
		/// <summary>
		/// 購入ストーン
		/// </summary>
		[SerializeField]
		public int stone_price;
		/// <summary>
		/// 獲得ゴールド
		/// </summary>
		[SerializeField]
		public int golds;
		/// <summary>
		/// ボーナスゴールド
		/// </summary>
		[SerializeField]
		public int extra_golds;
		/// <summary>
		/// 購入制限数
		/// </summary>
		[SerializeField]
		public int buy_limit;
		/// <summary>
		/// newフラグ
		/// </summary>
		[SerializeField]
		public bool is_new;
		/// <summary>
		/// 通貨の種類
		/// </summary>
		[SerializeField]
		public int currency_type;
		/// <summary>
		/// 開始日
		/// </summary>
		[SerializeField]
		public long started_at;
		/// <summary>
		/// 終了日
		/// </summary>
		[SerializeField]
		public long finished_at;
		/// <summary>
		/// 購入可能時間ラベル表示用
		/// </summary>
		public DateTime Open_At_Date
		{
			get
			{
				// started_at is Unix time; this converts it for the label showing when buying
				// opens.
				return UnixTime.FromUnixTime(started_at);
			}
		}
		/// <summary>
		/// 終了時間ラベル表示用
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
		/// Masterのキー文字列を返す.
		/// </summary>
		/// <value>The primary key.</value>
		public override string PrimaryKey
		{
			// The key is the id as text, matching what IsMatch compares for "id".
			get { return id.ToString(); }
		}
		/// <summary>
		/// 取得したvalueが合致するか判定する
		/// </summary>
		/// <returns><c>true</c> if this instance is match the specified searchObject obj; otherwise, <c>false</c>.</returns>
		/// <param name="searchObject">Search object.</param>
		/// <param name="obj">Object.</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			// Only the "id" search is handled; every other search name gives false.
			bool isMatch = false;

			switch(searchObject)
			{
			case "id":
				// obj must be a boxed int; passing the id as a string throws InvalidCastException.
				isMatch = (((int)obj == id) ? true : false);
				break;
			default:
				break;
			}
			return isMatch;
		}
	}
}
