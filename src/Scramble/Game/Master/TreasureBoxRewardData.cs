using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
/// <summary>
/// 宝箱中身データ
/// </summary>
[Serializable]
public class TreasureBoxRewardData : AbstractData
{
	#region public

	/// <summary>
	/// This CardOverLapResult is its own type and cannot be assigned to
	/// TreasureBoxData.CardOverLapResult, even though its fields are the same.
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
	/// 表示レアリティ
	/// </summary>
	[SerializeField] public int rarity;
	/// <summary>
	/// カード限界突破
	/// </summary>
	[SerializeField] public CardOverLapResult card_overlap_result;


	/// <summary>
	/// eRewardTypeを取得する
	/// </summary>
	/// <value>eRewardType</value>
	public RewardMasterData.eRewardType type_enum { get { return (RewardMasterData.eRewardType)type; } }

	public string name { get { return RewardMasterData.Name(type_enum, master_id, parameter1); } }

	/// <summary>
	/// PrimaryKeyを取得する
	/// </summary>
	/// <value>PrimaryKey</value>
	public override string PrimaryKey { get { return Index.ToString(); } }

	/// <summary>
	/// 検索対象データと引数が一致するかを判定する
	/// </summary>
	/// <param name="searchObject">判定対象</param>
	/// <param name="obj">引数</param>
	/// <returns>true:一致　false:不一致</returns>
	public override bool IsMatch(string searchObject, object obj)
	{
		// Matches every search, so a search on any option returns entries without filtering them.
		return true;
	}
	#endregion // public

}
}
