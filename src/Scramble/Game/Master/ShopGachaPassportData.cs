using UnityEngine;
using System;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	/// <summary>
	/// スペシャルガチャパス、プレミアムログインボーナスパスパスデータ
	/// </summary>
	[System.Serializable]
	public class ShopGachaPassportData : AbstractData
	{
		/// <summary>
		/// ID
		/// </summary>
		[SerializeField]
		public int id;
		/// <summary>
		/// パス名
		/// </summary>
		[SerializeField]
		public string name;
		/// <summary>
		/// 説明
		/// </summary>
		[SerializeField]
		public string description;
		/// <summary>
		/// セールフラグ
		/// </summary>
		[SerializeField]
		public bool is_sale;
		/// <summary>
		/// 販売価格ストーン（ログインボーナスは購入にストーンを使用しないため0）
		/// </summary>
		[SerializeField]
		public int stone_price;
		/// <summary>
		/// 購入回数制限
		/// </summary>
		[SerializeField]
		public int buy_limit;
		/// <summary>
		/// ガチャで引く権利
		/// </summary>
		public const int typeGacha = 1;
		/// <summary>
		/// プレミアムログインボーナス
		/// </summary>
		public const int typePremiumLoginBonus = 2;

		/// <summary>
		/// バナーIMGパス 月間 ガチャ + ログインボーナス
		/// </summary>
		[SerializeField]
		public string image_path;
		/// <summary>
		/// 月間ガチャパスID
		/// </summary>
		[SerializeField]
		public int monthly_pass_id;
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
		/// ユーザーがこの商品購入しているかしていないか
		/// </summary>
		[SerializeField]
		public bool user_is_bought;
		/// <summary>
		/// ユーザーの購入回数
		/// </summary>
		[SerializeField]
		public int user_limit_count;
		/// <summary>
		/// パスの有効期限
		/// </summary>
		[SerializeField]
		public long user_expire;
		/// <summary>
		/// パス詳細データ
		/// </summary>
		[SerializeField]
		public PassDeteals pass;
		/// <summary>
		/// 新着フラグ
		/// </summary>
		[SerializeField]
		public bool is_new;
		/// <summary>
		/// 支払いの種類
		/// </summary>
		[SerializeField]
		public int currency_type;
		/// <summary>
		/// 獲得できるストーン
		/// </summary>
		public int getStoneCount;
		/// <summary>
		/// 課金金額
		/// </summary>
		public int yen;
		/// <summary>
		/// ストーンアイコンを表示するか
		/// </summary>
		public bool isShowStoneIcon = true;
		/// <summary>
		/// ProductID ストアにて購入時使用。
		/// </summary>
		public string productId = string.Empty;
		/// <summary>
		/// 購入可能時間ラベル表示用
		/// </summary>
		public DateTime Open_At_Date
		{
			get
			{
				// started_at is read as Unix time and converted by UnixTime.FromUnixTime for the
				// purchase-open label.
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
				// finished_at uses the same Unix time conversion as started_at.
				return UnixTime.FromUnixTime(finished_at);
			}
		}
		/// <summary>
		/// 購入後ラベル表示用
		/// </summary>
		public DateTime Bought_At_Date
		{
			get
			{
				// This reads user_expire, so the label after purchase shows when the bought pass
				// expires, not when it was bought.
				return UnixTime.FromUnixTime(user_expire);
			}
		}
		/// <summary>
		/// Masterのキー文字列を返す.
		/// </summary>
		/// <value>The primary key.</value>
		public override string PrimaryKey
		{
			// The key is the id as text, so rows that share an id share one key.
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
			// Only "id" is handled here; any other search name returns false.
			bool isMatch = false;

			switch(searchObject)
			{
			case "id":
				// obj is unboxed straight to int, so it must be a boxed int; a string or long
				// throws InvalidCastException.
				isMatch = (((int)obj == id) ? true : false);
				break;
			default:
				break;
			}
			return isMatch;
		}
		//***************************************************
		/// <summary>
		/// パス詳細データ
		/// </summary>
		[System.Serializable]
		public struct PassDeteals
		{
			/// <summary>
			/// ID
			/// </summary>
			[SerializeField]
			public int id;
			/// <summary>
			/// パスタイプ月間 = 1 / ログインボーナスパス = 2
			/// </summary>
			[SerializeField]
			public int pass_type;
			/// <summary>
			/// スペシャルガチャグループID
			/// </summary>
			[SerializeField]
			public int card_gacha_group_id;
			/// <summary>
			/// プレミアムログインボーナスID
			/// </summary>
			[SerializeField]
			public int premium_login_bonus_id;
			/// <summary>
			/// 月間ガチャパスの場合有効期限
			/// </summary>
			[SerializeField]
			public int limit_days;
			/// <summary>
			/// ログインボーナスの場合最大数
			/// </summary>
			[SerializeField]
			public int limit_count;
			/// <summary>
			/// 生成日
			/// </summary>
			[SerializeField]
			public long created_at;
			/// <summary>
			/// 更新日
			/// </summary>
			[SerializeField]
			public long updated_at;
			/// <summary>
			/// 生成日ラベル表示用
			/// </summary>
			public DateTime Created_At_Date
			{
				get
				{
					// created_at is a Unix time value and is converted the same way as the pass
					// dates.
					return UnixTime.FromUnixTime(created_at);
				}
			}
			/// <summary>
			/// 更新日ラベル表示用
			/// </summary>
			public DateTime Updated_At_Date
			{
				get
				{
					// updated_at is converted the same way as created_at.
					return UnixTime.FromUnixTime(updated_at);
				}
			}
		}
	}
}
