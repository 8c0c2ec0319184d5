using Scramble.Lib.Api;
using System;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class ChapterMasterAllData : AbstractData
	{
		[SerializeField]
		public int id;

		[SerializeField]
		public int area_id;

		[SerializeField]
		public string name;

		[SerializeField]
		public string value;

		[SerializeField]
		public string description;

		[SerializeField]
		public string image_url;

		[SerializeField]
		public string icon_file_path;

		[SerializeField]
		public int pos_x;

		[SerializeField]
		public int pos_y;

		[SerializeField]
		public string order_text;

		[SerializeField]
		public int required_crown;

		private string questCountStrCache = string.Empty;

		/// <summary>
		/// Adds up the Normal, Hard and Extra counts. Details with any other difficulty are not
		/// counted here.
		/// </summary>
		public static int GetAllQuestLength(int chapterId)
		{
			int allQuestLengthWithDifficulty = ChapterMasterAllData.GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Normal, chapterId);
			int allQuestLengthWithDifficulty2 = ChapterMasterAllData.GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Hard, chapterId);
			int allQuestLengthWithDifficulty3 = ChapterMasterAllData.GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Extra, chapterId);
			return allQuestLengthWithDifficulty + allQuestLengthWithDifficulty2 + allQuestLengthWithDifficulty3;
		}

		/// <summary>
		/// Counts the quest details in the chapter whose difficulty equals the given one. Null
		/// entries are skipped. SearchAll must not return null here, or the loop throws.
		/// </summary>
		public static int GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty difficulty, int chapterId)
		{
			int num = 0;
			ServerDataPool instance = ServerDataPool.Instance;
			QuestMasterAllData[] array = instance.GetList(ServerDataPool.eDataType.QuestMasterAllData).SearchAll("chapter_id", chapterId) as QuestMasterAllData[];
			QuestMasterAllData[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				QuestMasterAllData questMasterAllData = array2[i];
				bool flag = questMasterAllData == null;
				bool flag2 = !flag;
				if (flag2)
				{
					QuestDetailMasterAllData[] array3 = instance.GetList(ServerDataPool.eDataType.QuestDetailMasterAllData).SearchAll("quest_id", questMasterAllData.id) as QuestDetailMasterAllData[];
					QuestDetailMasterAllData[] array4 = array3;
					for (int j = 0; j < array4.Length; j++)
					{
						QuestDetailMasterAllData questDetailMasterAllData = array4[j];
						bool flag3 = questDetailMasterAllData == null;
						bool flag4 = !flag3;
						if (flag4)
						{
							bool flag5 = questDetailMasterAllData.difficulty_enum == difficulty;
							bool flag6 = flag5;
							if (flag6)
							{
								num++;
							}
						}
					}
				}
			}
			return num;
		}

		/// <summary>
		/// The result is cached after the first call. Because an empty string is the "unset"
		/// marker, the lookup runs again only while the cache is empty.
		/// </summary>
		public string quest_count_str
		{
			get
			{
				if (this.questCountStrCache != string.Empty)
				{
					return this.questCountStrCache;
				}
				this.questCountStrCache = this.GetQuestCountStr();
				return this.questCountStrCache;
			}
		}

		/// <summary>
		/// Numbers the chapter's episodes as a running range across all quests. For example, 10
		/// quests in earlier chapters and 4 in this one give "11～14話".
		/// </summary>
		private string GetQuestCountStr()
		{
			ServerDataPool instance = ServerDataPool.Instance;
			QuestMasterAllData[] dataAll = instance.GetList(ServerDataPool.eDataType.QuestMasterAllData).GetDataAll<QuestMasterAllData>();
			int num = dataAll.Where((QuestMasterAllData item) => item.chapter_id < this.id).Count<QuestMasterAllData>();
			int num2 = dataAll.Where((QuestMasterAllData item) => item.chapter_id == this.id).Count<QuestMasterAllData>();
			return string.Concat(new object[]
			{
				num + 1,
				"～",
				num + num2,
				"話"
			});
		}

		public override string PrimaryKey
		{
			get
			{
				return this.id.ToString();
			}
		}

		/// <summary>
		/// "id" compares obj against PrimaryKey, so obj must be a string. "area_id" expects a boxed
		/// int. Any other type throws on the cast.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;
			string key;
			switch (key = searchObject)
			{
			default:
				result = false;
				break;
			case "id":
				result = ((string)obj == this.PrimaryKey);
				break;
			case "area_id":
				result = ((int)obj == this.area_id);
				break;
			}
			return result;
		}

		/// <summary>
		/// This passes one string argument to Search, which goes through an overload on the base
		/// list that is not part of this class.
		/// </summary>
		public static ChapterMasterAllData GetMaster(int primaryKey)
		{
			ChapterMasterAllData result = null;
			ChapterMasterAllList chapterMasterAllList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChapterMasterAllData) as ChapterMasterAllList;
			result = (chapterMasterAllList.Search(primaryKey.ToString()) as ChapterMasterAllData);
			return result;
		}
	}
}
