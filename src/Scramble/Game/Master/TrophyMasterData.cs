using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
/// <summary>
/// トロフィーマスタデータ
/// </summary>
[Serializable]
public class TrophyMasterData : AbstractData
{

	#region public

	/// <summary>
	/// カテゴリタイプ
	/// </summary>
	public enum eCategoryType
	{
		/// <summary>通常</summary>
		Normal = 1,
		/// <summary>デイリー</summary>
		Daily = 2,
		/// <summary>ウィークリー</summary>
		Weekly = 3,
		/// <summary>特別</summary>
		Special = 4,
		/// <summary>BINGO</summary>
		Bingo = 5,
	}

	/// <summary>
	/// id
	/// </summary>
	[SerializeField] public int id;
	/// <summary>
	/// 表示順
	/// </summary>
	[SerializeField] public int order;
	/// <summary>
	/// カテゴリタイプ
	/// </summary>
	[SerializeField] public int category;
	/// <summary>
	/// トロフィータイプ
	/// </summary>
	[SerializeField] public string trophy_type;
	/// <summary>
	/// 曜日
	/// </summary>
	[SerializeField] public int cwday;
	/// <summary>
	/// 開始日時
	/// </summary>
	[SerializeField] public float opened_at;
	/// <summary>
	/// 終了日時
	/// </summary>
	[SerializeField] public float closed_at;
	/// <summary>
	/// クリアに必要なトロフィーID
	/// </summary>
	[SerializeField] public int required_trophy_id;
	/// <summary>
	/// マスタID
	/// </summary>
	[SerializeField] public int master_id;
	/// <summary>
	/// タイトル
	/// </summary>
	[SerializeField] public string title;
	/// <summary>
	/// やり方表示文
	/// </summary>
	[SerializeField] public string help_function;
	/// <summary>
	/// 説明文
	/// </summary>	
	[SerializeField] public string description;
	/// <summary>
	/// 達成条件	
	/// </summary>
	[SerializeField] public int condition_type;
	/// <summary>
	/// 値
	/// </summary>
	[SerializeField] public int condition_value1;
	/// <summary>
	/// 値
	/// </summary>
	[SerializeField] public int condition_value2;
	/// <summary>
	/// 値
	/// </summary>
	[SerializeField] public int condition_value3;
	/// <summary>
	/// 値
	/// </summary>
	[SerializeField] public int condition_value4;
	/// <summary>
	/// 値
	/// </summary>
	[SerializeField] public int condition_value5;
	/// <summary>
	/// 達成回数
	/// </summary>
	[SerializeField] public int required_count;
	/// <summary>
	/// リンク先
	/// </summary>
	[SerializeField] public string link_function;
	/// <summary>
	/// リンクテキスト
	/// </summary>
	[SerializeField] public string link_text;
	/// <summary>
	/// 報酬ID1
	/// </summary>
	[SerializeField] public int reward_id1;
	/// <summary>
	/// 報酬ID2
	/// </summary>
	[SerializeField] public int reward_id2;
	/// <summary>
	/// 報酬ID3
	/// </summary>
	[SerializeField] public int reward_id3;
	/// <summary>
	/// 報酬ID4
	/// </summary>
	[SerializeField] public int reward_id4;
	/// <summary>
	/// 報酬ID5
	/// </summary>
	[SerializeField] public int reward_id5;

	/// <summary>
	/// Casts the raw value without checking it, so values outside 1 to 5 give an unnamed enum
	/// value.
	/// </summary>
	public eCategoryType category_type { get { return (eCategoryType)category; } }

	/// <summary>
	/// Turns each backslash-n sequence into a newline on every read; nothing is cached. A null
	/// description gives an empty string.
	/// </summary>
	public string description_multiline
	{
		get
		{
			if (description == null)
				return string.Empty;
			return description.Replace("\\n", "\n");
		}
	}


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
		// Matches every search option, so IsMatch never filters trophies.
		return true;
	}
	#endregion // public


	#region TrophyMaster

	/// <summary>
	/// Looks up by the id's string form; the result is null when the list returns a record of
	/// another type.
	/// </summary>
	public static TrophyMasterData GetMaster(int trophyId)
	{
		TrophyMasterData trophyMasterData = null;

		trophyMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.TrophyMasterData).Search(trophyId.ToString()) as TrophyMasterData;

		return trophyMasterData;
	}

	#endregion // TrophyMaster

}
}
