using UnityEngine;
using System;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	/// <summary>
	/// Pack product row. The details array lists what is delivered when the pack is bought.
	/// </summary>
	[System.Serializable]
	public class ShopPackData : AbstractData
	{
		/// <summary>
		/// ID
		/// </summary>
		[SerializeField]
		public int id;
		/// <summary>
		/// パックbanner ＩＭＧパス
		/// </summary>
		[SerializeField]
		public string image_path;
		/// <summary>
		/// 内容テキスト
		/// </summary>
		[SerializeField]
		public string contents_text;
		/// <summary>
		/// 商品名
		/// </summary>
		[SerializeField]
		public string name;
		/// <summary>
		/// 販売するランク
		/// </summary>
		[SerializeField]
		public int open_arena_rank;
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
		/// 購入回数制限
		/// </summary>
		[SerializeField]
		public int buy_limit;
		/// <summary>
		/// 限定パックをショップに自動表示するか？
		/// </summary>
		[SerializeField]
		public bool is_auto_disp_limited_pack;
		/// <summary>
		/// バナーIMG
		/// </summary>
		[SerializeField]
		public string banner_image_url;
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
		/// ログインユーザーの購入回数
		/// </summary>
		[SerializeField]
		public int user_bought_count;
		/// <summary>
		/// 納品内訳
		/// </summary>
		[SerializeField]
		public PackDetails[] details;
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
		/// 課金金額
		/// </summary>
		public int yen;
		/// <summary>
		/// 購入時に入手できるストーン
		/// </summary>
		public int getStoneCount;
		/// <summary>
		/// ProductID ストアにて購入時使用。
		/// </summary>
		public string productId = string.Empty;
		/// <summary>
		/// ストーンアイコンを表示するか
		/// </summary>
		public bool isShowStoneIcon = true;
		/// <summary>
		/// Masterのキー文字列を返す.
		/// </summary>
		/// <value>The primary key.</value>
		public override string PrimaryKey
		{
			// The key is the id as text.
			get { return id.ToString(); }
		}
		/// <summary>
		/// ラベル表示購入開始時刻
		/// </summary>
		/// <value>The open at date.</value>
		public DateTime Open_At_Date
		{
			get
			{
				// started_at is Unix time, converted for the label showing when buying opens.
				return UnixTime.FromUnixTime(started_at);
			}
		}
		/// <summary>
		/// ラベル表示購入終了時刻
		/// </summary>
		/// <value>The closed at date.</value>
		public DateTime Closed_At_Date
		{
			get
			{
				// finished_at is converted the same way as started_at.
				return UnixTime.FromUnixTime(finished_at);
			}
		}
		/// <summary>
		/// 取得したvalueのキーが合致するか判定する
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
				// obj must be a boxed int, or the unboxing cast throws InvalidCastException.
				isMatch = (((int)obj == id) ? true : false);
				break;
			default:
				break;
			}
			return isMatch;
		}


		//***************************************************
		/// <summary>
		/// パック詳細データ
		/// </summary>
		[System.Serializable]
		public struct PackDetails
		{
			/// <summary>
			/// 報酬タイプ
			/// </summary>
			public enum eRewardType
			{
				/// <summary>
				/// These values match the int type field of each detail row. For example, type 6 is
				/// Card and type 8 is Item.
				/// </summary>
				RedStone = 1,
				Gold = 2,
				BP = 3,
				EP = 4,
				EXP = 5,
				Card = 6,
				Equip = 7,
				Item = 8,
				Title = 9,
				Panel = 10
			}
			/// <summary>
			/// ID
			/// </summary>
			[SerializeField]
			public int id;
			/// <summary>
			/// マスターのID
			/// </summary>
			[SerializeField]
			public int master_id;
			/// <summary>
			/// 報酬タイプ
			/// </summary>
			[SerializeField]
			public int type;
			/// <summary>
			/// 商品名
			/// </summary>
			[SerializeField]
			public string name;
			/// <summary>
			/// 報酬の数
			/// </summary>
			[SerializeField]
			public int quantity;
			/// <summary>
			/// パラメータ1
			/// </summary>
			[SerializeField]
			public int Parameter1;
			/// <summary>
			/// パラメータ2
			/// </summary>
			[SerializeField]
			public int Parameter2;
			/// <summary>
			/// パラメータ3 
			/// </summary>
			[SerializeField]
			public int Parameter3;
		}
	}
}
