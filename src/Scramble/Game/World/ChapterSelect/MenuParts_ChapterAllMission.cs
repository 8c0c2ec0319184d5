/*
 * Shows a chapter's overall mission progress as cleared/total text. The complete and not-complete
 * markers are switched by exact equality of the two counts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.World.ChapterSelect
{
	/// <summary>
	/// チャプター全体のミッション系Parts
	/// </summary>
	public class MenuParts_ChapterAllMission : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_completeObj = null;
		[SerializeField]
		private GameObject m_notCompleteObj = null;
		[SerializeField]
		private Text m_percentText = null;

		/// <summary>
		/// 全ミッション情報
		/// </summary>
		public void Setup(int chapterId)
		{
			int clearMissionLength = GetClearMissionLength(chapterId);
			int allMissionLength = GetAllMissionLength(chapterId);

			m_completeObj.SetActive(allMissionLength == clearMissionLength);
			m_notCompleteObj.SetActive(!(allMissionLength == clearMissionLength));
			m_percentText.text = (clearMissionLength) + "/" + (allMissionLength);
		}

		/// <summary>
		/// 全ミッションの完了件数
		/// </summary>
		private int GetClearMissionLength(int chapterId)
		{
			return Master.UserQuestMissionData.GetAllClearChapterMissionLength(chapterId);
		}

		/// <summary>
		/// 全ミッションの数
		/// </summary>
		private int GetAllMissionLength(int chapterId)
		{
			// Normal quest count × 3 × 3, e.g. 5 quests give 45; the Normal count is used for all
			// three difficulties.
			return Master.ChapterMasterAllData.GetAllQuestLengthWithDifficulty(Master.QuestDetailMasterData.eDifficulty.Normal, chapterId) * 3 * 3;
		}
	}
}
