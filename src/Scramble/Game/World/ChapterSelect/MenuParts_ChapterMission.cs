/*
 * Fills one difficulty row for a chapter. The released or locked look depends on whether any quest
 * in the chapter has a detail of that difficulty. The cleared/total text takes cleared counts from
 * user mission data and a total of three missions per Normal quest. When the chapter has no Normal
 * quests, only the released state is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.World.ChapterSelect
{
	using Api = Scramble.Lib.Api;

	/// <summary>
	/// チャプター系ミッションのParts
	/// </summary>
	public class MenuParts_ChapterMission : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_notReleaseObj = null;
		[SerializeField]
		private GameObject m_releaseObj = null;
		[SerializeField]
		private GameObject m_completeObj = null;
		[SerializeField]
		private GameObject m_notCompleteObj = null;
		[SerializeField]
		private Text m_percentText = null;
		[SerializeField]
		private Text m_percentGrayText = null;

		public void Setup(int chapterId, Master.QuestDetailMasterData.eDifficulty difficulty)
		{
			//解放しているかどうか
			bool isRelease = IsRelease(chapterId, difficulty);
			m_notReleaseObj.SetActive(!isRelease);
			m_releaseObj.SetActive(isRelease);

			// The total always comes from Normal quests, e.g. 4 quests give 12 whatever the
			// difficulty.
			int allMission = AllMissionLength(chapterId, Master.QuestDetailMasterData.eDifficulty.Normal);
			if (allMission == 0)
			{
				//Lv.1ミッションが1も無い場合、難易度は関係ないので行わない
				return;
			}

			int clearMission = ClearMissionLength(chapterId, difficulty);
			m_completeObj.SetActive(allMission == clearMission);
			m_notCompleteObj.SetActive(!(allMission == clearMission));


			string perStr = clearMission + "/" + allMission;
			// The same text goes to both the normal and the gray label, so whichever one is
			// visible shows it.
			m_percentText.text = perStr;
			m_percentGrayText.text = perStr;
		}

		/// <summary>
		/// チャプタークエストが解放してるかどうか
		/// </summary>
		private bool IsRelease(int chapterId, Master.QuestDetailMasterData.eDifficulty difficulty)
		{
			// Returns true on the first quest detail with the requested difficulty. No quests or
			// no match gives false, and null entries are skipped.
			var sPool = Api.ServerDataPool.Instance;
			var data = sPool.GetList(Api.ServerDataPool.eDataType.QuestMasterData).SearchAll("chapter_id", chapterId) as Master.QuestMasterData[];
			foreach (var quest in data)
			{
				if (quest == null) continue;

				var questDetailData = sPool.GetList(Api.ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", quest.id) as Master.QuestDetailMasterData[];
				foreach(var questDetail in questDetailData)
				{
					if (questDetail == null) continue;

					if(questDetail.difficulty_enum == difficulty)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// チャプター全ミッションの全数
		/// </summary>
		private int AllMissionLength(int chapterId, Master.QuestDetailMasterData.eDifficulty difficulty)
		{
			return Master.ChapterMasterAllData.GetAllQuestLengthWithDifficulty(difficulty, chapterId) * 3;
		}

		/// <summary>
		/// チャプター全ミッションのクリア数
		/// </summary>
		private int ClearMissionLength(int chapterId, Master.QuestDetailMasterData.eDifficulty difficulty)
		{
			return Master.UserQuestMissionData.GetClearChapterMissionLength(chapterId, difficulty);
		}
	}
}
