using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
/// <summary>
/// One lottery entry of a treasure box; treasure_box_id ties it to TreasureBoxMasterData.id.
/// </summary>
[Serializable]
public class TreasureMasterData : AbstractData
{
	#region public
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
	/// 表示レアリティ
	/// </summary>
	[SerializeField] public int rarity;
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
	/// 宝箱ID
	/// </summary>
	[SerializeField] public int treasure_box_id;
	[SerializeField] public bool is_fixed;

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
	public override string PrimaryKey { get { return id.ToString(); } }

	/// <summary>
	/// 検索対象データと引数が一致するかを判定する
	/// </summary>
	/// <param name="searchObject">判定対象</param>
	/// <param name="obj">引数</param>
	/// <returns>true:一致　false:不一致</returns>
	public override bool IsMatch(string searchObject, object obj)
	{
		switch (searchObject)
		{
		// "id" expects a string compared with PrimaryKey, while "treasure_box_id" expects a boxed
		// int; the wrong type throws an InvalidCastException.
		case "id":
			return ((string)obj == PrimaryKey)? true : false;
		case "treasure_box_id":
			return ((int)obj == treasure_box_id)? true : false;
		default:
			break;
		}
		return false;
	}
	#endregion // public
}
}
