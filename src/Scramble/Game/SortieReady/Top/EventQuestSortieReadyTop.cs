/*
 * Top section for event quests. From the quest master in the scene arguments it looks up the
 * cluster, detail and reward masters. It sets the titles and a fixed win condition text, sets each
 * crown from its mission's completion state, sets the special rule part and wires the detail
 * button to the quest detail dialog.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Top
{
	public class EventQuestSortieReadyTop : AbstractSortieReadyTop
	{
		[SerializeField] private Text m_titleText;                         // 複数クエストを内包するクエスト全体の名称
		[SerializeField] private Text m_subTitleText;                       // 選択している詳細
		[SerializeField] private Text m_winConditionsText;					// 装備ボーナス部分の勝利条件
		[SerializeField] private CrownSortieReadyTopParts[] m_crown;        // クラウンの状態に応じたムービー
		[SerializeField] private SpecialRuleSortieReadyTopParts m_specialRule;          // 特殊ルール周りの情報
		[SerializeField] private Button m_detailBtn;						// 詳細ボタン

		public override void Setup(Dictionary<string, object> sceneArg)
		{
			base.Setup(sceneArg);

			EventQuestMasterData questData = (EventQuestMasterData)sceneArg["eventQuestData"];
			EventQuestClusterData clusterData = EventQuestClusterData.GetWithId(questData.event_quest_cluster_id);
			EventQuestDetailMasterData detailQuestData = EventQuestDetailMasterData.GetMaster( questData.event_quest_detail_id );
			EventQuestRewardMasterData rewardData = EventQuestRewardMasterData.GetWithId(detailQuestData.quest_reward_id);

			m_titleText.text = clusterData.name;
			m_subTitleText.text = questData.name;
			m_winConditionsText.text = "敵の本拠地を破壊";

			// クラウンミッション設定
			SetCrown(questData.id, rewardData);

			// 特殊ルール設定
			m_specialRule.Setup(questData.static_deck_group_id, questData.deck_rule_type);

			// AddListener appends, so calling Setup again adds another dialog handler.
			m_detailBtn.onClick.AddListener(() =>
			{
				ScrambleDialogUtil.ShowDialog_QuestDetail("event", questData.id);
			});
		}


		/// <summary>
		/// Pairs crown i with mission id i and mission entry i, so both arrays need at least as
		/// many entries as there are crowns.
		/// </summary>
		private void SetCrown(int questId, EventQuestRewardMasterData rewardData)
		{
			int[] missionIds = rewardData.GetMissionIds();
			EventMissionMasterData[] missionList = rewardData.GetMissionList();
			// クラウンミッション取る
			for (int i = 0; i < m_crown.Length; i++)
			{
				bool isClear = IsMissionClear(questId, missionIds[i]);
				m_crown[i].Setup(isClear, missionList[i].description);
			}
		}

		/// <summary>
		/// Returns true only when the user's mission row for this quest with the matching mission
		/// id has completed_at above 0. No matching row gives false.
		/// </summary>
		private bool IsMissionClear(int questId, int missionId)
		{
			bool isClear = false;

			ServerDataPool manager = ServerDataPool.Instance;
			var searchList = (manager.GetList(ServerDataPool.eDataType.UserEventQuestMissionData).SearchAll("event_quest_id", questId) as UserEventQuestMissionData[]);

			// 一個もミッションデータがないやつは有り得ないけど念の為の安全対策
			if (searchList == null || searchList.Length == 0 || searchList[0] == null)
			{
				return false;
			}

			// クエストは完了してるけどミッションが無い時
			// ループから抜ける
			foreach (UserEventQuestMissionData data in searchList)
			{
				if (data.mission_id == missionId)
				{
					if (data.completed_at > 0)
					{
						isClear = true;
					}
					// Stops at the first matching row, even when that row is not completed.
					break;
				}
			}

			return isClear;
		}
	}
}
