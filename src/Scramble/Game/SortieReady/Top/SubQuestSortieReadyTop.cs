/*
 * Fills the top plate for a sub quest from the quest record passed in sceneArg under subQuestData:
 * cluster name as title, quest name as subtitle, a fixed win condition, crowns per mission, the
 * special-rule panel and a detail button. The quest record leads to its cluster and detail
 * records, and the detail leads to its reward record. SetCrown matches crown slots to reward
 * missions by index, and IsMissionClear checks them against the user's sub quest mission records
 * in ServerDataPool.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Scramble.Game.SortieReady.Top
{
	public class SubQuestSortieReadyTop : AbstractSortieReadyTop
	{
		[SerializeField]
		private Text m_titleText = null;

		[SerializeField]
		private Text m_subTitleText = null;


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

			var questData = (SubQuestMasterData)sceneArg["subQuestData"];
			var clusterData = SubQuestClusterData.GetWithId(questData.event_quest_cluster_id);
			var detailData = SubQuestDetailMasterData.GetMaster(questData.event_quest_detail_id);
			var rewardData = SubQuestRewardMasterData.GetWithId(detailData.quest_reward_id);

			m_titleText.text = clusterData.name;
			m_subTitleText.text = questData.name;
			m_winConditionsText.text = "敵の本拠地を破壊";


			SetCrown(questData.id, rewardData);
			// Unlike the story quest plate, the deck group and rule type come from the quest
			// record itself.
			m_specialRule.Setup(questData.static_deck_group_id, questData.deck_rule_type);


			m_detailBtn.onClick.AddListener(() =>
			{
				ScrambleDialogUtil.ShowDialog_QuestDetail("sub", questData.id);
			});
		}

		void SetCrown(int questId, SubQuestRewardMasterData rewardData)
		{
			int[] missionIds = rewardData.GetMissionIds();
			SubQuestMissionMasterData[] missionDatas = rewardData.GetMissionList();

			// Each crown slot needs a mission id and a mission record at the same index.
			for (int i = 0; i < m_crown.Length; i++)
			{
				bool isClear = IsMissionClear(questId, missionIds[i]);
				m_crown[i].Setup(isClear, missionDatas[i].description);
			}
		}

		bool IsMissionClear(int questId, int missionId)
		{
			bool isClear = false;

			ServerDataPool serverDataPool = ServerDataPool.Instance;
			UserSubQuestMissionData[] userMissionDatas = serverDataPool.GetList(ServerDataPool.eDataType.UserSubQuestMissionData)
				.SearchAll("event_quest_id", questId) as UserSubQuestMissionData[];

			// If the search result's first entry is null, every mission is treated as not cleared.
			if (userMissionDatas[0] == null)
			{
				return false;
			}

			foreach (UserSubQuestMissionData userMissionData in userMissionDatas)
			{
				if (userMissionData.mission_id == missionId)
				{
					// A matching record counts as cleared only with a positive completed_at; the
					// loop ends at the first matching mission id.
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
