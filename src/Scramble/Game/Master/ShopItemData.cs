using System;
using UnityEngine;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	//購入限定アイテムデータ（マスターデータ）/[GET]api/shop/Items
	/// <summary>
	/// ショップ商品、購入限定アイテムデータ
	/// </summary>
	[System.Serializable]
	public class ShopItemData : AbstractData
	{
		/// <summary>
		/// ID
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
		/// 販売価格ストーン
		/// </summary>
		[SerializeField]
		public int stone_price;
		
		/// <summary>
		/// 商品アイテム（実態）
		/// </summary>
		[SerializeField]
		public int item_id;
		/// <summary>
		/// アイテム数
		/// </summary>
		[SerializeField]
		public int item_count;
		/// <summary>
		/// 購入回数制限
		/// </summary>
		[SerializeField]
		public int buy_limit;
		/// <summary>
		/// 表示開始日
		/// </summary>
		[SerializeField]
		public long started_at;
		/// <summary>
		/// 終了日
		/// </summary>
		[SerializeField]
		public long finished_at;
		/// <summary>
		/// ログインユーザーの購入数
		/// </summary>
		[SerializeField]
		public int user_quantity;
		/// <summary>
		/// 商品価格
		/// </summary>
		[SerializeField]
		public int product_price;
		/// <summary>
		/// 新着フラグ
		/// </summary>
		[SerializeField]
		public bool is_new;
		/// <summary>
		/// 通貨の種類
		/// </summary>
		[SerializeField]
		public int currency_type;
		/// <summary>
		/// 獲得できるストーン
		/// </summary>
		public int getStoneCount;
		/// <summary>
		/// 商品ID
		/// </summary>
		[SerializeField]
		public string product_Id = string.Empty;
		/// <summary>
		/// ストーンアイコンを表示するか
		/// </summary>
		public bool isShowStoneIcon = true;

		/// <summary>
		/// 購入可能時間ラベル表示用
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
			// The key is the id as text, not item_id. Several shop rows can sell the same item.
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
			// Only "id" is handled; other search names give false.
			bool isMatch = false;

			switch(searchObject)
			{
			case "id":
				// This compares against id, not item_id, and obj must be a boxed int.
				isMatch = (((int)obj == id) ? true : false);
				break;
			default:
				break;
			}
			return isMatch;
		}
	}
}
