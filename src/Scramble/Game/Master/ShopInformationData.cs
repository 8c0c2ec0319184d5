using System;
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	/// <summary>
	/// ショップのくつろぎスペースのデータクラス
	/// </summary>
	[System.Serializable]
	public class ShopInformationData : AbstractData 
	{
		/// <summary>
		/// ショップID
		/// </summary>
		[SerializeField]
		public int shop_id;
		/// <summary>
		/// ショップ区分
		/// </summary>
		[SerializeField]
		public int shop_type;
		/// <summary>
		/// 名称
		/// </summary>
		[SerializeField]
		public string name;
		/// <summary>
		/// 表示区分
		/// </summary>
		[SerializeField]
		public int display_type;
		/// <summary>
		/// 販売開始日時
		/// </summary>
		[SerializeField]
		public long opened_at;
		/// <summary>
		/// 販売終了日時
		/// </summary>
		[SerializeField]
		public long closed_at;
		/// <summary>
		/// 値引き情報
		/// </summary>
		[SerializeField]
		public ShopBargainData shop_bargain;
		/// <summary>
		/// 残数
		/// </summary>
		[SerializeField]
		public int quantity;

		/// <summary>
		/// キーの取得
		/// </summary>
		/// <value>The primary key.</value>
		public override string PrimaryKey
		{
			// Rows are keyed by shop_id; this class has no separate id field.
			get { return shop_id.ToString(); }
		}
		//販売開始時間
		public DateTime Open_At_Date
		{
			get
			{
				// opened_at is Unix time, converted for the sale-start label.
				return UnixTime.FromUnixTime(opened_at);
			}
		}
		//販売終了時間
		public DateTime Closed_At_Date
		{
			get
			{
				// closed_at is converted the same way as opened_at.
				return UnixTime.FromUnixTime(closed_at);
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
			switch (searchObject)
			{
			case "id":
				// The "id" search compares against shop_id, and obj must be a boxed int.
				isMatch = (((int)obj == shop_id) ? true : false);
				break;
			default:
				break;
			}
			return isMatch;
		}

		//**********割引****************
		/// <summary>
		/// ガチャ回数パックの割引情報
		/// </summary>
		[System.Serializable]
		public struct ShopBargainData
		{
			/// <summary>
			/// 割引ID
			/// </summary>
			[SerializeField]
			public int bargain_id;
			/// <summary>
			/// 割り引き率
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
			/// 値引き販売開始ラベル表示用
			/// </summary>
			public DateTime Started_At_Date
			{
				get
				{
					// The discount window has its own Unix times, separate from the shop's
					// opened_at and closed_at.
					return UnixTime.FromUnixTime(started_at);
				}
			}
			/// <summary>
			/// 値引き販売終了ラベル表示用
			/// </summary>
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
