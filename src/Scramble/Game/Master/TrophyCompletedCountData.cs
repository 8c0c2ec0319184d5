/*
 * Holds a single record of trophy completion counts and reads it from the shared ServerDataPool.
 * With a constant primary key and an IsMatch that accepts everything, the list acts as one entry,
 * which the static getters fetch at index zero.
 */
using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
/// <summary>
/// トロフィー達成数データ
/// </summary>
[Serializable]
public class TrophyCompletedCountData : AbstractData
{
	#region public
	/// <summary>
	/// ビンゴ達成数
	/// </summary>
	[SerializeField] public int bingo_count;
	[SerializeField] public int mission_count;
	[SerializeField] public int daily_trophy_id;
	[SerializeField] public int daily_user_trophy_count;
	/// <summary>
	/// PrimaryKeyを取得する
	/// </summary>
	/// <value>PrimaryKey</value>
	public override string PrimaryKey { get { return "0"; } }

	/// <summary>
	/// 検索対象データと引数が一致するかを判定する
	/// </summary>
	/// <param name="searchObject">判定対象</param>
	/// <param name="obj">引数</param>
	/// <returns>true:一致　false:不一致</returns>
	public override bool IsMatch(string searchObject, object obj)
	{
		return true;
	}
	#endregion // public

	#region TrophyCompletedCount

	public static TrophyCompletedCountData GetData()
	{
		ServerDataPool pool = ServerDataPool.Instance;
		// The as cast yields null if index 0 holds another type; GetBingoCount and GetMissionCount
		// read a field straight from the same entry.
		TrophyCompletedCountData data = pool.GetList(ServerDataPool.eDataType.TrophyCompletedCountData).GetAtIdx(0) as TrophyCompletedCountData;
		return data;
	}

	public static int GetBingoCount()
	{
		ServerDataPool pool = ServerDataPool.Instance;
		TrophyCompletedCountData data = pool.GetList(ServerDataPool.eDataType.TrophyCompletedCountData).GetAtIdx(0) as TrophyCompletedCountData;
		return data.bingo_count;
	}

	public static int GetMissionCount()
	{
		ServerDataPool pool = ServerDataPool.Instance;
		TrophyCompletedCountData data = pool.GetList(ServerDataPool.eDataType.TrophyCompletedCountData).GetAtIdx(0) as TrophyCompletedCountData;
		return data.mission_count;
	}
	#endregion // TrophyCompletedCount

}
}
