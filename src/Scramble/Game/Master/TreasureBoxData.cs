using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
[Serializable]
public partial class TreasureBoxData : AbstractData
{
	#region public

	/// <summary>
	/// Card overlap outcome carried with a card reward; GetSummaryData adds these gold and soul
	/// values together when it merges duplicate cards.
	/// </summary>
	[Serializable]
	public class CardOverLapResult
	{
		[SerializeField] public int gold;
		[SerializeField] public int soul;
	}

	/// <summary>
	/// id
	/// </summary>
	[SerializeField] public int id;
	/// <summary>
	/// 報酬の種類
	/// </summary>
	[SerializeField] public int type;
	/// <summary>
	/// リソースのマスタID
	/// </summary>
	[SerializeField] public int master_id;
	/// <summary>
	/// 獲得数
	/// </summary>
	[SerializeField] public int quantity;
	/// <summary>
	/// パラメータ1
	/// </summary>
	[SerializeField] public int parameter1;
	/// <summary>
	/// パラメータ2
	/// </summary>
	[SerializeField] public int parameter2;
	/// <summary>
	/// パラメータ3
	/// </summary>
	[SerializeField] public int parameter3;
	/// <summary>
	/// お題
	/// </summary>
	[SerializeField] public string title;
	/// <summary>
	/// 説明文
	/// </summary>
	[SerializeField] public string description;
	/// <summary>
	/// Cache for description_multiline; it stays null until that property is first read.
	/// </summary>
	private string m_description_multiline = null;
	/// <summary>
	/// 獲得時間
	/// </summary>
	[SerializeField] public long created_at;
	/// <summary>
	/// 期限
	/// </summary>
	[SerializeField] public long deadline;
	/// <summary>
	/// ギフトで受け取ったかどうか
	/// </summary>
	[SerializeField] public bool is_gift;
	/// <summary>
	/// 使用した回復アイテムのタイプ
	/// </summary>
	[SerializeField] public int effect_type;
	/// <summary>
	/// NEWかどうか
	/// </summary>
	[SerializeField] public bool is_new;
	/// <summary>
	/// 報酬が強化されたかどうか
	/// </summary>
	[SerializeField] public bool is_reward_up;
	/// <summary>
	/// 表示レアリティ
	/// </summary>
	[SerializeField] public int rarity;
	/// <summary>
	/// カード限界突破
	/// </summary>
	[SerializeField] public CardOverLapResult card_overlap_result;
	/// <summary>
	/// 称号ID
	/// </summary>
	[SerializeField] public int title_id;
	/// <summary>
	/// アイコンID
	/// </summary>
	[SerializeField] public int icon_id;
	/// <summary>
	/// キャンペーン
	/// </summary>
	[SerializeField] public bool is_campaign;
	/// <summary>
	/// 宝箱の中身
	/// </summary>
	[SerializeField] public TreasureBoxRewardData[] treasures;

	#endregion // public
}
}
