using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
[Serializable]
public class TreasureBoxMasterData : AbstractData
{
	/// <summary>
	/// Values 7001 to 7005 are read from image_name, not from a separate field.
	/// </summary>
	public enum eType
	{
		/// <summary>クエスト報酬</summary>
		QUEST_RESULT = 7001,

		/// <summary>小レア</summary>
		SMALL_RARE = 7002,

		/// <summary>中レア</summary>
		MIDDLE_RARE = 7003,

		/// <summary>大レア</summary>
		LEARGE_RARE = 7004,

		/// <summary>ギルドイベント</summary>
		GUILD_EVENT = 7005,
	}

	#region public
	/// <summary>
	/// id
	/// </summary>
	[SerializeField] public int id;
	/// <summary>
	/// 名称
	/// </summary>
	[SerializeField] public string name;
	/// <summary>
	/// 説明文
	/// </summary>
	[SerializeField] public string description;
	/// <summary>
	/// 画像名称
	/// </summary>
	[SerializeField] public string image_name;
	/// <summary>
	/// ムービー名称
	/// </summary>
	[SerializeField] public string movie_name;
	/// <summary>
	/// 報酬の種類
	/// </summary>
	[SerializeField] public int reward_type;
	/// <summary>
	/// リソースのマスタID
	/// </summary>
	[SerializeField] public int master_id;
	/// <summary>
	/// 獲得数
	/// </summary>
	[SerializeField] public int quantity;
	/// <summary>
	/// 抽選回数	
	/// </summary>
	[SerializeField] public int lottery_count;
	/// <summary>
	/// 開封時に消費する
	/// </summary>
	[SerializeField] public int open_cost;

	/// <summary>
	/// PrimaryKeyを取得する
	/// </summary>
	/// <value>PrimaryKey</value>
	public override string PrimaryKey { get { return id.ToString(); } }

	/// <summary>
	/// 種類を取得する
	/// </summary>
	/// <value>種類</value>
	public eType type_enum { get { return (eType)int.Parse(image_name); } }

	/// <summary>
	/// アイコン名を取得する
	/// </summary>
	/// <value>アイコン名</value>
	public string icon_path { get { return "icon_item_card_" + image_name; } }

	/// <summary>
	/// 画像名を取得する
	/// </summary>
	/// <value>画像名</value>
	public string image_path { get { return "icon_chest_" + image_name; } }

	/// <summary>
	/// ムービー名を取得する
	/// </summary>
	/// <value>ムービー名</value>
	public string movie_path { get { return "chest_open_" + image_name + ".usm"; } }

	/// <summary>
	/// 検索対象データと引数が一致するかを判定する
	/// </summary>
	/// <param name="searchObject">判定対象</param>
	/// <param name="obj">引数</param>
	/// <returns>true:一致　false:不一致</returns>
	public override bool IsMatch(string searchObject, object obj)
	{
		// Only "id" with a boxed int can match; every other option gives false.
		bool result = false;
		switch (searchObject)
		{
		case "id":
			result = ((int)obj == id)? true : false;
			break;
		default:
			break;
		}
		return result;
	}
	#endregion // public

	/// <summary>
	/// Looks up by the id's string form; the result is null when the list returns a record of
	/// another type.
	/// </summary>
	public static TreasureBoxMasterData GetWithId(int id)
	{
		ServerDataPool server = ServerDataPool.Instance;
		TreasureBoxMasterData treasure = server.GetList(ServerDataPool.eDataType.TreasureBoxMasterData).Search(id.ToString()) as TreasureBoxMasterData;
		return treasure;
	}
}
}
