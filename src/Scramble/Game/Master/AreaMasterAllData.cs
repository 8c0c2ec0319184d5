/*
 * Describes map areas and counts their quests. AreaMasterAllData holds an area's map, text and
 * image fields. Its static helpers walk the pooled chapter, quest and quest-detail lists to count
 * quests per difficulty. AreaMasterAllList stores areas keyed by id. It searches by id, taken as a
 * string, or by world_id, taken as an int. Its Sort rebuilds the dictionary in id order.
 */
namespace Scramble.Game.Master
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Scramble.Lib.Api;
	
	/// <summary>エリアマスターデータ </summary>
	[System.Serializable]
	public class AreaMasterAllData : AbstractData
	{
		/// <summary>ID</summary>
		[SerializeField]
		public int id;

		/// <summary>所属するワールドマスターのＩＤ</summary>
		[SerializeField]
		public int world_id;

		/// <summary>名前</summary>
		[SerializeField]
		public string name;

		[SerializeField]
		public string value;

		/// <summary>説明</summary>
		[SerializeField]
		public string description;

		/// <summary>エリアのタイトルバナー画像</summary>
		[SerializeField]
		public string image_url;

		/// <summary>エリアのアイコン画像</summary>
		[SerializeField]
		public string  icon_file_path;

		/// <summary>冒険地図上のX座標</summary>
		[SerializeField]
		public int pos_x;

		/// <summary>冒険地図上のY座標</summary>
		[SerializeField]
		public int pos_y;

		/// <summary>オーダーテキスト</summary>
		[SerializeField]
		public string order_text;

		/// <summary> コンストラクタ </summary>
		public AreaMasterAllData()
		{
		}

		/// <summary> 指定したエリアのゲスト専用クエスト以外の全クエスト数を返却する</summary>
		public static int GetAllQuestLength(int areaId)
		{
			//難易度ごとに数を数えてすべてのクエスト数を返却する
			int normalQuest =GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Normal,areaId);
			int hardQuest =GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Hard,areaId);
			int extraQuest =GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Extra,areaId);
			// Each difficulty call repeats the full chapter, quest and detail scan, so the whole
			// walk runs three times.
			return normalQuest + hardQuest + extraQuest;
		}

		/// <summary> 指定したエリアの指定難易度のクエスト全数を返却する</summary>
		public static int GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty difficulty,int areaId)
		{
			// When the area has no chapters or nothing matches, 0 is returned.
			int founded = 0;
			ServerDataPool serverData = ServerDataPool.Instance;
			// Chapters are selected by area_id through SearchAll, which returns an empty array
			// when none match.
			ChapterMasterAllData[] chapterMasterData = serverData.GetList(ServerDataPool.eDataType.ChapterMasterAllData).SearchAll("area_id", areaId) as ChapterMasterAllData[];
			//エリアマスターに紐づいたチャプターマスターの配列を調べる
			foreach (ChapterMasterAllData chapter in chapterMasterData) {
				// Chapter id 1 is skipped even when it belongs to the requested area.
				if (chapter.id == 1) continue;//ゲストチャプターは除外

				//ひとつのチャプターマスターに含まれるクエストマスターの配列を調べる
				QuestMasterAllData[] questMasterData = serverData.GetList(ServerDataPool.eDataType.QuestMasterAllData).SearchAll("chapter_id", chapter.id) as QuestMasterAllData[];
				// Null entries are skipped, so only actual quests reach the detail lookup.
				foreach (QuestMasterAllData questMaster in questMasterData) {
					if (questMaster == null) continue;

					//指定した難易度に合致するクエストマスターの数を探す =クエストの数
					QuestDetailMasterAllData[] questDetailAllEachDifficultyMasterData = serverData.GetList(ServerDataPool.eDataType.QuestDetailMasterAllData).SearchAll("quest_id", questMaster.id) as QuestDetailMasterAllData[];
					//指定したクエストの難易度を探す
					foreach (QuestDetailMasterAllData questDetailEachDifficultyMasterData in questDetailAllEachDifficultyMasterData) {
						if (questDetailEachDifficultyMasterData == null) continue;
						// Each quest detail whose difficulty matches adds one. For example, two
						// matching details for one quest and one for another give 3.
						if (questDetailEachDifficultyMasterData.difficulty_enum == difficulty) {//指定した難易度に合致するか
							founded++;
						}
					}
				}
			}
			return founded; //なければ0代入
		}

		/// <summary>プライマリーキー</summary>
		public override string PrimaryKey
		{
			get { return id.ToString(); }
		}


		/// <summary>等価比較をとる</summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool ret = false;
			switch(searchObject) {
			case "id":
				// For "id", obj must be a string compared with PrimaryKey. Search("id", "3")
				// matches id 3, while passing an int throws InvalidCastException.
				ret = ((string)obj == this.PrimaryKey)? true: false;
				break;
			case "world_id":
				// For "world_id", obj must be a boxed int.
				ret = ((int)obj == this.world_id)? true: false;
				break;
			default:
				break;
			}

			return ret;
		}
	}
	
	
	
	/// <summary>マスターデータ： AreaMasterAll 専用リスト</summary>
	public class AreaMasterAllList : AbstractList
	{
		/// <summary> コンストラクタ</summary>
		public AreaMasterAllList()
		{
		}


		/// <summary>データを上書き登録</summary>
		public override void SetData(AbstractData[] datas)
		{
			// Items are keyed by id, so the same id twice keeps only the later area.
			base.SetData(datas);
		}
		
		
		/// <summary>検索処理</summary>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			// The placeholder object is overwritten in every branch.
			AreaMasterAllData ret = new AreaMasterAllData();
			switch(searchOption) { 
			case "key":
				// searchObject must be an int here. A missing id throws from the dictionary
				// indexer.
				ret = GetDataAtKey((int)searchObject);
				break;
			case "id":
			case "world_id":
				// With no match this returns null.
				ret = GetData(searchOption, searchObject);
				break;
			default:
				ret = null;
				break;
			}
			return ret;
		}
		
		
		/// <summary>検索処理(複数一致で返す)</summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			AreaMasterAllData[] ret;
			switch(searchOption) { 
			case "id":
			case "world_id":
				// Either option goes through the IsMatch rules above, with a string for id and an
				// int for world_id.
				ret = GetDatas(searchOption, searchObject);
				break;
			default:
				ret = null;
				break;
			}
			return ret;
		}
		
		
		/// <summary>実データ部分のソート(キー情報を再作成しないので、Clientで表示用となる）</summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			//　Listにデータを抽出
			List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(dictionary);
			
			// 並べ替え実施（keyが同じの場合は、Dictionaryが追加した順に並び、Listはそれを踏襲するので心配ない）
			switch(sortOption) {
			// Only "id" reorders. Other options leave the current order as it was.
			case "id":
				if (sortType == ServerDataPool.eSortType.DescendingOrder) {	// 降順
					list.Sort(IdDescCompare);
				} else { // 昇順（Assceで足りた）
					list.Sort(IdAsceCompare);
				}
				break;
			default:
				break;
			}
			// ソートされたリストで更新する
			dictionary.Clear();
			// Re-adding in list order sets the order in which later enumerations visit areas.
			foreach(KeyValuePair< string, AbstractData > it in list) {
				dictionary.Add(it.Key, it.Value);
			}
		}
		
		
		// ------------ private ------------
		/// <summary>キー指定のデータを返却する</summary>
		private AreaMasterAllData GetDataAtKey(int key)
		{
			// The key is the id as a string, the same form as PrimaryKey.
			AreaMasterAllData ret = (AreaMasterAllData)dictionary[key.ToString()];
			return ret;
		}
		
		
		/// <summary>条件に一致するデータを返却する</summary>
		private AreaMasterAllData GetData(string searchOption, object searchObject)
		{
			// An empty list or no match returns null.
			AreaMasterAllData ret = null;
			foreach(KeyValuePair< string, AbstractData > it in dictionary) {
				AreaMasterAllData data = (AreaMasterAllData)it.Value;
				if(data.IsMatch(searchOption, searchObject)) {
					ret = data;
					break;
				}
			}
			return ret;
		}
		
		
		/// <summary>条件に一致するデータをすべて返却する</summary>
		private AreaMasterAllData[] GetDatas(string searchOption, object searchObject)
		{
			// With no match the result is an empty array.
			AreaMasterAllData[] ret = new AreaMasterAllData[0];
			// addPoint counts matches. The array is grown one slot per match, so it always ends
			// exactly full.
			int addPoint = 0;
			foreach(KeyValuePair< string, AbstractData > it in dictionary) {
				if(((AreaMasterAllData)it.Value).IsMatch(searchOption, searchObject)) {
					if(ret.Length <= (addPoint + 1) ) {
						System.Array.Resize(ref ret, addPoint + 1);
					}
					ret[addPoint] = (AreaMasterAllData)it.Value;
					addPoint++;
				}
			}
			return ret;
		}
		
		
		/// <summary>降順に並べかえる</summary>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2 )
		{ 
			// For ids 3 and 5 this returns 2, so area 5 sorts first.
			return  ((AreaMasterAllData)arg2.Value).id - ((AreaMasterAllData)arg1.Value).id;
		}
		
		
		/// <summary>昇順に並べかえる</summary>
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2 )
		{ 
			return  ((AreaMasterAllData)arg1.Value).id - ((AreaMasterAllData)arg2.Value).id;
		}
	}
}
