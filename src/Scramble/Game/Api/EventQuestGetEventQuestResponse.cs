/*
 * Replaces the client's whole event quest catalog in the ServerDataPool with the server's reply.
 * This covers clusters, quests, details, rewards, missions, and the user's per-quest and
 * per-mission progress, followed by the battle maintenance list. Each type is cleared before its
 * new array is added, so entries from an earlier call do not remain. EventQuestFinishResponse
 * later follows the quest, detail and reward master data stored here to build mission results.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    /// <summary>
    /// イベントクエスト一覧情報リクエスト レスポンス
    /// 
    /// pool更新要
    /// ユーザー情報
    /// ユーザーのスタミナ情報
    /// バトルメンテナンス情報
    /// Pool情報
    /// </summary>
    [System.Serializable]
    public class EventQuestGetEventQuestResponse : AbstractApiResponse
	{
        [SerializeField]
        public EventQuestClusterData[] event_quest_clusters = default(EventQuestClusterData[]);
        [SerializeField]
        public EventQuestMasterData[] event_quests = default(EventQuestMasterData[]);
        [SerializeField]
        public EventQuestDetailMasterData[] event_quest_details = default(EventQuestDetailMasterData[]);
        [SerializeField]
        public EventQuestRewardMasterData[] quest_rewards = default(EventQuestRewardMasterData[]);
        [SerializeField]
        public EventMissionMasterData[] missions = default(EventMissionMasterData[]);
        [SerializeField]
		public UserEventQuestDetailData[] user_event_quests = default(UserEventQuestDetailData[]);
        /// <summary>
        /// EventQuestFinishResponse reads mission_id, event_quest_id and completed_at from these
        /// records to mark missions as already cleared.
        /// </summary>
        [SerializeField]
        public UserEventQuestMissionData[] user_event_quest_missions = default(UserEventQuestMissionData[]);
        [SerializeField]
        public BattleMaintenanceData[] maintenances = default(BattleMaintenanceData[]);

        //================================================================================
        // Execute.
        //================================================================================
        public EventQuestGetEventQuestResponse()
		{

		}

		public override void Execute()
		{
            ServerDataPool pool = ServerDataPool.Instance;

            // All seven quest lists are cleared before any is added, so a reply that lacks one
            // type still leaves that list empty rather than stale.
            pool.Clear(ServerDataPool.eDataType.EventQuestClusterData);
            pool.Clear(ServerDataPool.eDataType.EventQuestMasterData);
            pool.Clear(ServerDataPool.eDataType.EventQuestDetailMasterData);
            pool.Clear(ServerDataPool.eDataType.EventQuestRewardMasterData);
            pool.Clear(ServerDataPool.eDataType.EventMissionMasterData);
            pool.Clear(ServerDataPool.eDataType.UserEventQuestDetailData);
            pool.Clear(ServerDataPool.eDataType.UserEventQuestMissionData);

            pool.AddData(ServerDataPool.eDataType.EventQuestClusterData, event_quest_clusters);
            pool.AddData(ServerDataPool.eDataType.EventQuestMasterData, event_quests);
            pool.AddData(ServerDataPool.eDataType.EventQuestDetailMasterData, event_quest_details);
            pool.AddData(ServerDataPool.eDataType.EventQuestRewardMasterData, quest_rewards);
            pool.AddData(ServerDataPool.eDataType.EventMissionMasterData, missions);
            pool.AddData(ServerDataPool.eDataType.UserEventQuestDetailData, user_event_quests);
            pool.AddData(ServerDataPool.eDataType.UserEventQuestMissionData, user_event_quest_missions);

            // Maintenance data is replaced the same way, after the quest lists.
            pool.Clear(ServerDataPool.eDataType.BattleMaintenanceData);
            pool.AddData(ServerDataPool.eDataType.BattleMaintenanceData, maintenances);
        }
    }
}
