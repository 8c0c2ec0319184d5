using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
/// <summary>
/// 称号マスタデータ
/// </summary>
[Serializable]
public class TitleMasterData:AbstractData
{
	#region public
	/// <summary>
	/// id
	/// </summary>
	[SerializeField] public int id;
	/// <summary>
	/// 称号名
	/// </summary>
	[SerializeField] public string name;
	/// <summary>
	/// 画像名
	/// </summary>
	[SerializeField] public string image_name;
	/// <summary>
	/// 説明
	/// </summary>
	[SerializeField] public string description;
	/// <summary>
	/// サウンドパス
	/// </summary>
	[SerializeField] public string sound_file_path;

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
		// obj must be a string here, unlike the int ids used by the treasure box records; passing
		// a boxed int throws an InvalidCastException.
		case "id":
			return ((string)obj == PrimaryKey)? true : false;
		default:
			break;
		}

		return false;
	}
	#endregion // public
	
	#region TitleMaster

	/// <summary>
	/// 主キーよりTitleMasterDataを検索して取得する
	/// </summary>
	/// <param name="primaryKey">主キー</param>
	/// <returns>TitleMasterData</returns>
	public static TitleMasterData GetMaster(int primaryKey)
	{
		TitleMasterData titleMasterData = null;

		titleMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.TitleMasterData).Search(primaryKey.ToString()) as TitleMasterData;

		return titleMasterData;
	}
	
	/// <summary>
	/// 称号マスタ配列を取得する
	/// </summary>
	/// <returns>称号マスタ配列</returns>
	public static TitleMasterData[] GetMasterAll()
	{
		TitleMasterData[] titleMasterDatas = null;

		titleMasterDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.TitleMasterData).GetDataAll<TitleMasterData>();

		return titleMasterDatas;
	}
	#endregion // TitleMaster

}
}
