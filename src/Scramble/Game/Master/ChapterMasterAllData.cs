/*
 * Holds one row of the full chapter master as Unity-serializable public fields, keyed by the id's
 * text. Static helpers count a chapter's quests by going from the quest list to each quest's
 * detail rows through the shared ServerDataPool. A lazily cached property builds a quest range
 * label from how many quests sit in lower chapter ids and in this one. IsMatch supports the "id"
 * and "area_id" options that the list classes use when scanning.
 */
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

		/// <summary>
		/// An empty string means the label is not computed yet. The getter fills it on first read
		/// and keeps it afterwards, so later changes to quest data are not reflected.
		/// </summary>
		private string questCountStrCache = string.Empty;

		/// <summary>
		/// The total is the sum of three separate per-difficulty scans, so the quest and detail
		/// lists are searched three times.
		/// </summary>
		public static int GetAllQuestLength(int chapterId)
		{
			int normalLength = ChapterMasterAllData.GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Normal, chapterId);
			int hardLength = ChapterMasterAllData.GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Hard, chapterId);
			int extraLength = ChapterMasterAllData.GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Extra, chapterId);
			return normalLength + hardLength + extraLength;
		}

		/// <summary>
		/// Quests are matched by chapter_id and their details by quest_id. A detail counts only
		/// when its difficulty_enum equals the requested difficulty, and null entries in either
		/// array are skipped.
		/// </summary>
		public static int GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty difficulty, int chapterId)
		{
			int count = 0;
			ServerDataPool instance = ServerDataPool.Instance;
			QuestMasterAllData[] quests = instance.GetList(ServerDataPool.eDataType.QuestMasterAllData).SearchAll("chapter_id", chapterId) as QuestMasterAllData[];
			for (int i = 0; i < quests.Length; i++)
			{
				QuestMasterAllData questMasterAllData = quests[i];
				if (questMasterAllData != null)
				{
					QuestDetailMasterAllData[] details = instance.GetList(ServerDataPool.eDataType.QuestDetailMasterAllData).SearchAll("quest_id", questMasterAllData.id) as QuestDetailMasterAllData[];
					for (int j = 0; j < details.Length; j++)
					{
						QuestDetailMasterAllData questDetailMasterAllData = details[j];
						if (questDetailMasterAllData != null)
						{
							if (questDetailMasterAllData.difficulty_enum == difficulty)
							{
								count++;
							}
						}
					}
				}
			}
			return count;
		}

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

		private string GetQuestCountStr()
		{
			ServerDataPool instance = ServerDataPool.Instance;
			QuestMasterAllData[] dataAll = instance.GetList(ServerDataPool.eDataType.QuestMasterAllData).GetDataAll<QuestMasterAllData>();
			// Every quest in any chapter with a lower id counts as earlier. For example, 12
			// earlier quests and 5 in this chapter give the label 13～17話.
			int earlierCount = dataAll.Where((QuestMasterAllData item) => item.chapter_id < this.id).Count();
			int chapterCount = dataAll.Where((QuestMasterAllData item) => item.chapter_id == this.id).Count();
			return (earlierCount + 1) + "～" + (earlierCount + chapterCount) + "話";
		}

		public override string PrimaryKey
		{
			get
			{
				return this.id.ToString();
			}
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;
			switch (searchObject)
			{
			default:
				result = false;
				break;
			case "id":
				// "id" expects a string compared with the id's decimal text, while "area_id"
				// expects a boxed int. The wrong boxed type throws InvalidCastException.
				result = ((string)obj == this.PrimaryKey);
				break;
			case "area_id":
				result = ((int)obj == this.area_id);
				break;
			}
			return result;
		}

		/// <summary>
		/// The id is passed as text to the list's one-argument Search, and the as cast yields null
		/// when nothing of this type comes back.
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
