using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
/// <summary>
/// トロフィー既読データ
/// </summary>
[Serializable]
public class TrophyReadData : AbstractData
{
	#region public
	/// <summary>
	/// 最後に見たトロフィーカテゴリ
	/// </summary>
	[SerializeField] public int last_trophy_category;

	/// <summary>
	/// Casts the raw value without checking it, so a value outside 1 to 5 gives an unnamed
	/// category.
	/// </summary>
	public TrophyMasterData.eCategoryType last_trophy_category_type {
		get
		{
			return (TrophyMasterData.eCategoryType)last_trophy_category;
		}
	}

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

}
}
