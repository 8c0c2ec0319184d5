/*
 * Holds one card offer for a user: price table, currency, purchase count, sale state and discount,
 * purchase limit and open window. The open and close dates are recomputed from the Unix fields on
 * each read.
 */
using System;
using UnityEngine;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	[Serializable]
	public class ShopCardData : AbstractData
	{
		[SerializeField] public int				id;					// 商品ID
		[SerializeField] public int				user_id;			// ユーザーID
		[SerializeField] public int				card_id;			// カードID
		[SerializeField] public int				price_table_id;     // 価格テーブルID
		[SerializeField] public int				currency_type;		// 通貨の種類(1:ストーン,2:ゴールド 3:ethereum,22:アイテム,25:無償ストーン,24:有償ストーン)
		[SerializeField] public int				bought_count;		// 購入回数
		[SerializeField] public bool			is_sale;			// セール中フラグ
		[SerializeField] public int				bargain_percent;	// 割引率(パーセント表記、100で全額割引)
		[SerializeField] public long			started_at;			// 公開開始日時
		[SerializeField] public long			finished_at;		// 公開終了日時
		[SerializeField] public int				buy_limit;			// 最大購入回数(0はリミット無し)

		public ShopCardData() {}

		// プロパティ.
		public override string PrimaryKey
		{
			get{ return this.id.ToString(); }
		}

		public DateTime Open_At_Date
		{
			get{ return UnixTime.FromUnixTime( this.started_at ); }
		}
		public DateTime Closed_At_Date
		{
			get{ return UnixTime.FromUnixTime( this.finished_at ); }
		}

		public override bool IsMatch( string searchObject, object obj )
		{
			bool ret = false;
			switch( searchObject )
			{
			case "id":
				// obj is unboxed as int, so id 12 matches only a boxed int 12, and a string "12"
				// or a boxed long throws InvalidCastException. Other options give false.
				ret = (int)obj == this.id ? true : false;
				break;
			default:
				break;
			}
			return ret;
		}

	}

}
