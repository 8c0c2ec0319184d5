/*
 * Replaces the pooled quest data, sub-quest data and battle maintenance entries with the arrays
 * from one quest-info response. Execute works in three blocks. It clears the nine main-quest pool
 * types and refills them from quest. It does the same for the seven sub-quest types from
 * sub_quest. Last, it clears and refills BattleMaintenanceData from maintenances.
 */
using UnityEngine;
using Boo.Lang;
using Scramble.Lib.Api;
using Scramble.Game.Master;

///---------------------------------------------
/// <summary>
/// 「クエスト情報取得」APIで受け取るJSONの型
/// </summary>
///---------------------------------------------
namespace Scramble.Game.Api
{
	[System.Serializable]
	public class QuestGetQuestResponse : AbstractApiResponse
	{
		[SerializeField] public QuestDataAll quest;
		[SerializeField] public SubQuestDataAll sub_quest;
        [SerializeField] public BattleMaintenanceData[] maintenances;
		
		public override void Execute()
		{
			ServerDataPool serverDataPool = ServerDataPool.Instance;

			// All nine clears run before any add. If quest is null, the first AddData throws,
			// which leaves these nine types empty while the sub-quest and maintenance data stay as
			// they were.
			serverDataPool.Clear(ServerDataPool.eDataType.WorldMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.AreaMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.ChapterMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.QuestMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.QuestDetailMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.QuestRewardMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.MissionMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.UserQuestDetailData);
			serverDataPool.Clear(ServerDataPool.eDataType.UserQuestMissionData);

			// Each AddData here fills a type cleared just above, so a new pool type needs both a
			// Clear and an AddData in the matching block.
			serverDataPool.AddData(ServerDataPool.eDataType.WorldMasterData, quest.worlds);
			serverDataPool.AddData(ServerDataPool.eDataType.AreaMasterData, quest.areas);
			serverDataPool.AddData(ServerDataPool.eDataType.ChapterMasterData, quest.chapters);
			serverDataPool.AddData(ServerDataPool.eDataType.QuestMasterData, quest.quests);
			serverDataPool.AddData(ServerDataPool.eDataType.QuestDetailMasterData, quest.quest_details);
			serverDataPool.AddData(ServerDataPool.eDataType.QuestRewardMasterData, quest.quest_rewards);
			serverDataPool.AddData(ServerDataPool.eDataType.MissionMasterData, quest.missions);
			serverDataPool.AddData(ServerDataPool.eDataType.UserQuestDetailData, quest.user_quest_details);
			serverDataPool.AddData(ServerDataPool.eDataType.UserQuestMissionData, quest.user_quest_detail_missions);

			serverDataPool.Clear(ServerDataPool.eDataType.SubQuestClusterData);
			serverDataPool.Clear(ServerDataPool.eDataType.SubQuestMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.SubQuestDetailMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.SubQuestRewardMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.SubQuestMissionMasterData);
			serverDataPool.Clear(ServerDataPool.eDataType.UserSubQuestDetailData);
			serverDataPool.Clear(ServerDataPool.eDataType.UserSubQuestMissionData);

			// The JSON keys do not mirror the pool names. For example, event_quests feeds
			// SubQuestMasterData and user_event_quests feeds UserSubQuestDetailData.
			serverDataPool.AddData(ServerDataPool.eDataType.SubQuestClusterData, sub_quest.event_quest_clusters);
			serverDataPool.AddData(ServerDataPool.eDataType.SubQuestMasterData, sub_quest.event_quests);
			serverDataPool.AddData(ServerDataPool.eDataType.SubQuestDetailMasterData, sub_quest.event_quest_details);
			serverDataPool.AddData(ServerDataPool.eDataType.SubQuestRewardMasterData, sub_quest.quest_rewards);
			serverDataPool.AddData(ServerDataPool.eDataType.SubQuestMissionMasterData, sub_quest.missions);
			serverDataPool.AddData(ServerDataPool.eDataType.UserSubQuestDetailData, sub_quest.user_event_quests);
			serverDataPool.AddData(ServerDataPool.eDataType.UserSubQuestMissionData, sub_quest.user_event_quest_missions);

            // This runs only after both quest blocks have finished, so an exception in either
            // block leaves the earlier maintenance entries in place.
            serverDataPool.Clear(ServerDataPool.eDataType.BattleMaintenanceData);
            serverDataPool.AddData(ServerDataPool.eDataType.BattleMaintenanceData, maintenances);
        }

	}

}
//EOF
