/*
 * Describes one quest row: its chapter, name, text, order and scenario prefab names. GetMaster
 * looks the row up in the pool's QuestMasterAllData list by its id text.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	// クエストマスタ
	[System.Serializable]
	public class QuestMasterAllData : AbstractData
	{
		[SerializeField] public int id;                // クエストID
		[SerializeField] public int chapter_id;        // チャプターID
		[SerializeField] public string name;              // クエスト名
		[SerializeField] public string description;       // クエストの説明文
		[SerializeField] public int display_index;      // チャプター内でのクエストの順番
		[SerializeField] public string order_text;        // クエストの順番テキスト
		[SerializeField] public string scenario_name;     // ストーリーの再生 Prefab 名
		[SerializeField] public string epilogue_name;     // エピローグの再生 Prefab 名

		public static QuestMasterAllData GetMaster(int primaryKey)
		{
			QuestMasterAllData retData = null;
			// The list must be registered as QuestMasterAllList; otherwise the `as` cast gives
			// null and the Search call throws.
			QuestMasterAllList masterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.QuestMasterAllData) as QuestMasterAllList;
			retData = masterList.Search(primaryKey.ToString()) as QuestMasterAllData;
			return retData;
		}

		// 本クラスがプライマリーキーとして使用する項目（通常ID、もしくは機能上変更できないユニークなコード）を返す
		public override string PrimaryKey { get { return id.ToString(); } }

		// 指定の検索オブジェクトがマスタの値と一致するかどうかを確認する（マスタ全検索をする際に使用されるメソッド）
		public override bool IsMatch(string searchObject, object obj)
		{
			bool retVal = false;
			switch(searchObject)
			{
				case "id":
					// The "id" case expects a string compared with the PrimaryKey text, and
					// "chapter_id" expects a boxed int; a value of the other type throws
					// InvalidCastException.
					retVal = (string)obj == PrimaryKey;
					break;
				case "chapter_id":
					retVal = (int)obj == chapter_id;
					break;
			}
			return retVal;
		}
	}
}
