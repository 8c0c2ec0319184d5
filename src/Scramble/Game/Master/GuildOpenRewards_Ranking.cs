/*
 * Two serializable shapes for opened in-guild member ranking rewards: a wrapper holding an array
 * of TreasureBoxData, and a single reward row with type, master id, quantity, three parameters,
 * rarity, gift flag, effect type and new flag. Neither class has logic; both inherit from
 * IdMatchData.
 */
using UnityEngine;
using System;

using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
    /// 開封したギルド内メンバーランキング報酬
	/// </summary>
	[Serializable]
	public class GuildOpenRewards_Ranking : IdMatchData
	{
        public TreasureBoxData[] rewards;
	}
    
	/// <summary>
    /// 開封したギルド内メンバーランキング報酬
	/// </summary>
	[Serializable]
	public class GuildOpenReward_Ranking : IdMatchData
	{
        /// <summary>報酬の種類</summary>
        public int type;
        /// <summary>報酬のIDを指定する</summary>
        public int master_id;
        /// <summary>報酬の数</summary>
        public int quantity;
        /// <summary>最大Lvなど至高のパラメーター</summary>
        public int parameter1;
        /// <summary>ブーステッドLvなどのパラメーター</summary>
        public int parameter2;
        /// <summary>Lv0ならパラメーターなどのパラメーター</summary>
        public int parameter3;
        /// <summary>レアリティ</summary>
        public int rarity;
        /// <summary>非売品かどうか</summary>
        public bool is_gift;
        /// <summary>
        /// エフェクト（報酬時のアニメーション)
        /// 0：　通常（ダイヤ/アイテム等）
        /// 1:　Gプラチナモンスター
        /// </summary>
        public int effect_type;
        /// <summary>新規取得か否か</summary>
        public bool is_new;
	}
}
