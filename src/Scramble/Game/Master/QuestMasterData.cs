/*
 * Describes one quest row; when its own order text, scenario name or epilogue prefab name is null
 * or empty, it takes that value from the QuestMasterAllData row with the same id. GetWithId looks
 * rows up by id text in the pool's QuestMasterData list, and GetMaster does the same in the All
 * list.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	// クエストマスタ
	[Serializable]
	public class QuestMasterData : AbstractData
	{
		[SerializeField] public int id;                // クエストID
		[SerializeField] public int chapter_id;        // チャプターID
		[SerializeField] public string name;              // クエスト名
		[SerializeField] public string description;       // クエストの説明文
		[SerializeField] public int display_index;      // チャプター内でのクエストの順番
		[SerializeField] public string order_text;        // クエストの順番テキスト
		[SerializeField] public string scenario_name;     // ストーリーの再生 Prefab 名
		[SerializeField] public string epilogue_name;     // エピローグの再生 Prefab 名

		public string order_text_disp
		{
			// Falls back only when the text is null or empty, so a non-empty value here always
			// wins. The fallback needs an All row with this id, or the access throws
			// NullReferenceException.
			get { return order_text == null || order_text == string.Empty ? GetMaster().order_text : order_text; }
		}

		public string scenario_name_reference
		{
			get { return scenario_name == null || scenario_name == string.Empty ? GetMaster().scenario_name : scenario_name; }
		}

		public string epilogue_name_reference
		{
			get { return epilogue_name == null || epilogue_name == string.Empty ? GetMaster().epilogue_name : epilogue_name; }
		}

		// ---- ここから All クラスの情報

		// All マスタの情報を返します。非通信
		public QuestMasterAllData GetMaster()
		{
			ServerDataPool serverDataPool = ServerDataPool.Instance;

			QuestMasterAllData master = serverDataPool.GetList(ServerDataPool.eDataType.QuestMasterAllData).Search(this.id.ToString()) as QuestMasterAllData;

			return master;
		}

		public static QuestMasterData GetWithId(int id)
		{
			ServerDataPool serverDataPool = ServerDataPool.Instance;

			QuestMasterData master = serverDataPool.GetList(ServerDataPool.eDataType.QuestMasterData).Search(id.ToString()) as QuestMasterData;

			return master;
		}

		// ----------

		// 本クラスがプライマリーキーとして使用する項目（通常ID、もしくは機能上変更できないユニークなコード）を返す
		public override string PrimaryKey { get { return id.ToString(); } }

		// 指定の検索オブジェクトがマスタの値と一致するかどうかを確認する（マスタ全検索をする際に使用されるメソッド）
		public override bool IsMatch(string searchObject, object obj)
		{
			bool retVal = false;
			switch(searchObject)
			{
				case "id":
					// Expects a string for "id" and a boxed int for "chapter_id"; any other option
					// never matches.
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
