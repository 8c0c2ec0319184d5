/*
 * Holds one daily shop product for a user: display position, reward (type, master id, quantity),
 * currency and price, sold-out flag and open window. product_type is read as a RewardMasterData
 * reward type. The dates are recomputed from the Unix fields on each read, and IsMatch finds
 * records by int id.
 */
using System;
using UnityEngine;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	[Serializable]
	public class ShopDailyData : AbstractData
	{
        /// <summary>
        /// These are plain public fields starting at 0 beside the server fields; nothing in this
        /// class writes or reads them.
        /// </summary>
        public int sort_currency = 0;
        public int sort_price = 0;

		[SerializeField] public int				id;					// 商品ID
		[SerializeField] public int				position;			// 商品表示位置
		[SerializeField] public int				user_id;			// ユーザーID
		[SerializeField] public int				master_id;			// プレゼントID
		[SerializeField] public int				product_type;		// 商品種別
		[SerializeField] public int				currency_type;		// 通貨の種類(1:ストーン,2:ゴールド 3:ethereum,22:アイテム,25:無償ストーン,24:有償ストーン)
		[SerializeField] public int				currency_item_id;	// 通貨アイテムのマスターID
		[SerializeField] public int				quantity;			// 個数
		[SerializeField] public int				price;				// 価格
		[SerializeField] public bool			is_sold_out;		// 完売フラグ
		[SerializeField] public long			started_at;			// 公開開始日時
		[SerializeField] public long			finished_at;		// 公開終了日時

        /// <summary>
        /// These are instance fields with starting values, not constants, so each record carries
        /// its own copy; this class does not read them.
        /// </summary>
        public int currency_stone = 1;
        public int currency_gold = 2;
        public int currency_compensation_stone = 25;
        public int stone_to_gold = 20;

		public ShopDailyData() {}

		// プロパティ.
		public override string PrimaryKey
		{
			get{ return this.id.ToString(); }
		}

		public RewardMasterData.eRewardType reward_type
		{
			// A plain cast: a product_type with no member, such as 12, is kept as an unnamed value
			// instead of being rejected.
			get{ return (RewardMasterData.eRewardType)this.product_type; }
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
                ret = (int)obj == this.id ? true : false;
                break;
            default:
                break;
            }
			return ret;
		}

	}

}
