/*
 * Fills the top plate for a story quest from the detail record passed in sceneArg under
 * questDetailData: chapter and quest names, a fixed win condition, one crown per mission, the
 * special-rule panel and a detail button. The detail leads to its quest and reward records, and
 * the quest leads to its chapter. SetCrown pairs each crown slot with the reward mission at the
 * same index and asks IsMissionClear, which searches the user's quest mission records in
 * ServerDataPool.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Scramble.Game.SortieReady.Top
{
	public class QuestSortieReadyTop : AbstractSortieReadyTop
	{
		[SerializeField]
		private Text m_chapterNameText = null;

		[SerializeField]
		private Text m_questNameText = null;


		[SerializeField]
		private Text m_winConditionsText = null;
		[SerializeField]
		private CrownSortieReadyTopParts[] m_crown = null;
		[SerializeField]
		private SpecialRuleSortieReadyTopParts m_specialRule = null;
		[SerializeField]
		private Button m_detailBtn = null;


		public override void Setup(Dictionary<string, object> sceneArg)
		{
			base.Setup(sceneArg);

			var detailData = (QuestDetailMasterData)sceneArg["questDetailData"];
			var questData = QuestMasterData.GetWithId(detailData.quest_id);
			var chapterData = ChapterMasterData.GetWithId(questData.chapter_id);
			var rewardData = QuestRewardMasterData.GetWithId(detailData.quest_reward_id);

			m_chapterNameText.text = chapterData.name;
			m_questNameText.text = questData.name;
			m_winConditionsText.text = "敵の本拠地を破壊";


			SetCrown(detailData.id, rewardData);
			// Group 0 with rule type 1 shows the deck and level lines only if decks exist with
			// group id 0; otherwise only the no-condition marker shows.
			m_specialRule.Setup(0, 1);


			m_detailBtn.onClick.AddListener(() =>
			{
				ScrambleDialogUtil.ShowDialog_QuestDetail("story", detailData.id);
			});
		}

		void SetCrown(int detailId, QuestRewardMasterData rewardData)
		{
			int[] missionIds = rewardData.GetMissionIds();
			MissionMasterData[] missionDatas = rewardData.GetMissionList();

			// The loop runs over crown slots, so both mission arrays need at least m_crown.Length
			// entries.
			for (int i = 0; i < m_crown.Length; i++)
			{
				bool isClear = IsMissionClear(detailId, missionIds[i]);
				m_crown[i].Setup(isClear, missionDatas[i].description);
			}
		}

		bool IsMissionClear(int detailId, int missionId)
		{
			bool isClear = false;

			ServerDataPool serverDataPool = ServerDataPool.Instance;
			UserQuestMissionData[] userMissionDatas = serverDataPool.GetList(ServerDataPool.eDataType.UserQuestMissionData)
				.SearchAll("quest_detail_id", detailId) as UserQuestMissionData[];

			// A null first entry in the search result is read as no records for this detail.
			if (userMissionDatas[0] == null)
			{
				return false;
			}

			foreach(UserQuestMissionData userMissionData in userMissionDatas)
			{
				if (userMissionData.mission_id == missionId)
				{
					// Only a positive completed_at counts as cleared; the search stops at the
					// first record with the matching mission id.
					if (userMissionData.completed_at > 0)
					{
						isClear = true;
					}
					break;
				}
			}
			return isClear;
		}
	}
}
