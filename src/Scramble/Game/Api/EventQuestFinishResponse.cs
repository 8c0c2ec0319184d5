/*
 * Stores the outcome of a finished event quest in the ServerDataPool and builds the per-mission
 * result list. Execute packs the quest id, treasure box, campaign and completed mission fields
 * into an EventQuestFinishData, and the crush fort fields into a ResultCrushFortBonusData. It
 * clears every type it will write, then adds the new values. GetMissionData reads
 * EventQuestFinishData back from the pool and follows it through the quest, detail and reward
 * master data. It lists each mission with its clear status, plus one extra entry for the full
 * mission reward.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    /// <summary>
    /// イベントクエスト終了
    /// 
    /// </summary>
    [System.Serializable]
    public class EventQuestFinishResponse : AbstractApiResponse
    {
        [SerializeField]
        public UserData user = default(UserData);
        [SerializeField]
        public string event_quest_id = default(string);
        [SerializeField]
        public RewardBasicData reward = default(RewardBasicData);
        [SerializeField]
        public FirstRewardData first_rewards = default(FirstRewardData);
        [SerializeField]
        public int treasure_box_id = default(int);
        [SerializeField]
        public int treasure_box_open_cost = default(int);
        [SerializeField]
        public bool is_campaign_box = default(bool);
        [SerializeField]
        public int[] campaign_ids = default(int[]);
        [SerializeField]
        public int[] completed_mission_ids = default(int[]);
        [SerializeField]
        public ResultRankingData ranking = default(ResultRankingData); //クエスト終了のリザルト内容がランキングへ遷移
        // クラッシュフォート追加
        [SerializeField]
        public bool is_crush_fort_campaign = default(bool);
        [SerializeField]
        public CrushFortBonusData[] crush_fort_bonuses = default(CrushFortBonusData[]);

        //================================================================================
        // Execute.
        //================================================================================
        public EventQuestFinishResponse()
        {

        }

        public override void Execute()
        {
            ServerDataPool pool = ServerDataPool.Instance;

            // EventQuestFinishData is built here from several reply fields, while user, reward,
            // first_rewards and ranking are stored as received.
            EventQuestFinishData eventQuestFinishData = new EventQuestFinishData();
            eventQuestFinishData.event_quest_id = event_quest_id;
            eventQuestFinishData.treasure_box_id = treasure_box_id;
            eventQuestFinishData.treasure_box_open_cost = treasure_box_open_cost;
            eventQuestFinishData.completed_mission_ids = completed_mission_ids;
            eventQuestFinishData.is_campaign_box = is_campaign_box;
            eventQuestFinishData.campaign_ids = campaign_ids;

            // The crush fort flag and bonus array are wrapped together so they are stored as one
            // entry.
            ResultCrushFortBonusData crushFortBonusData = new ResultCrushFortBonusData();
            crushFortBonusData.is_crush_fort_campaign = is_crush_fort_campaign;
            crushFortBonusData.crush_fort_bonuses = crush_fort_bonuses;

            // poolに保存
            pool.Clear(ServerDataPool.eDataType.UserData);
            // Each type added below, including UserData just above, is cleared first, so each list
            // holds only this finish's data.
            pool.Clear(ServerDataPool.eDataType.RewardBasicData);
            pool.Clear(ServerDataPool.eDataType.FirstRewardData);
            pool.Clear(ServerDataPool.eDataType.EventQuestFinishData);
            pool.Clear(ServerDataPool.eDataType.ResultRankingData);

            pool.Clear(ServerDataPool.eDataType.ResultMissionData);
            pool.Clear(ServerDataPool.eDataType.ResultCrushFortBonusData);

            pool.AddData(ServerDataPool.eDataType.UserData, user);
            pool.AddData(ServerDataPool.eDataType.RewardBasicData, reward);
            pool.AddData(ServerDataPool.eDataType.FirstRewardData, first_rewards);
            pool.AddData(ServerDataPool.eDataType.EventQuestFinishData, eventQuestFinishData);
            pool.AddData(ServerDataPool.eDataType.ResultRankingData, ranking);

            // GetMissionData runs only after EventQuestFinishData has been added, because it reads
            // the quest id back from the pool. Calling it before that AddData would not find this
            // finish's data.
            pool.AddData(ServerDataPool.eDataType.ResultMissionData, GetMissionData());
            pool.AddData(ServerDataPool.eDataType.ResultCrushFortBonusData, crushFortBonusData);
        }

        /// <summary>
        /// Builds one ResultMissionData per mission of the quest's reward master, plus a trailing
        /// entry. A mission is NowClear when EventQuestFinishData.IsMissionClear reports its id.
        /// Otherwise it is AlreadyClear when a pooled UserEventQuestMissionData matches both the
        /// mission id and the quest id and has completed_at above zero. Anything else is NotClear.
        /// Example: three missions, where the second is cleared in this run and the first was
        /// completed earlier, give [AlreadyClear, NowClear, NotClear, full reward entry], length 4.
        /// </summary>
        private ResultMissionData[] GetMissionData()
        {
            ServerDataPool pool = ServerDataPool.Instance;
            UserEventQuestMissionData[] lQuestMissionArray = pool.GetList(ServerDataPool.eDataType.UserEventQuestMissionData).GetDataAll<UserEventQuestMissionData>();

            EventQuestFinishData mEventQuestFinishData = pool.GetList(ServerDataPool.eDataType.EventQuestFinishData).GetAtIdx(0) as EventQuestFinishData;

            // Lookup chain: quest id to EventQuestMasterData, its event_quest_detail_id to
            // EventQuestDetailMasterData, then its quest_reward_id to EventQuestRewardMasterData.
            // The numeric ids are turned into strings for Search. These are the master lists that
            // EventQuestGetEventQuestResponse stores.
            EventQuestMasterData lEventQuestMasterData = pool.GetList(ServerDataPool.eDataType.EventQuestMasterData).Search(mEventQuestFinishData.event_quest_id) as EventQuestMasterData;
            EventQuestDetailMasterData lEventQuestDetailData = pool.GetList(ServerDataPool.eDataType.EventQuestDetailMasterData).Search(lEventQuestMasterData.event_quest_detail_id.ToString()) as EventQuestDetailMasterData;
            EventQuestRewardMasterData lEventQuestRewardMasterData = pool.GetList(ServerDataPool.eDataType.EventQuestRewardMasterData).Search(lEventQuestDetailData.quest_reward_id.ToString()) as EventQuestRewardMasterData;

            EventMissionMasterData[] lMissionIdArray = lEventQuestRewardMasterData.GetMissionList();
            // Rewards are paired with missions by index, so the reward list is expected to have at
            // least as many entries as the mission list.
            RewardMasterData[] lRewardArray = lEventQuestRewardMasterData.GetMissionRewardList();

            // 報酬ミッションに自由ミッションの報酬を追加しているので、もともと存在するミッションよりlength数が１多くなっている
            ResultMissionData[] lResultMissionData = new ResultMissionData[lMissionIdArray.Length + 1];

            for (int i = 0; i < lMissionIdArray.Length; ++i)
            {
                lResultMissionData[i] = new ResultMissionData();
                lResultMissionData[i].id = lMissionIdArray[i].id;
                lResultMissionData[i].description = lMissionIdArray[i].description;
                lResultMissionData[i].reward = lRewardArray[i];
                // NotClear is the starting status and is overwritten below when a clear is found.
                lResultMissionData[i].status = ResultMissionData.eStatus.NotClear;
                if (lMissionIdArray != null)
                {
                    if (mEventQuestFinishData.IsMissionClear(lMissionIdArray[i].id))
                    {
                        lResultMissionData[i].status = ResultMissionData.eStatus.NowClear;
                    }
                    else
                    {
                        // int.Parse on the quest id string runs only for records whose mission_id
                        // matches, because the && stops at the first false test.
                        foreach (UserEventQuestMissionData item in lQuestMissionArray)
                        {
                            // missionはevent_quest_idを参照していない、数が少ないので全部読んでしまう
                            if (item.mission_id == lMissionIdArray[i].id &&
                                item.event_quest_id == int.Parse(mEventQuestFinishData.event_quest_id) &&
                                item.completed_at > 0)
                            {
                                lResultMissionData[i].status = ResultMissionData.eStatus.AlreadyClear;
                                // Stops at the first matching completed record, since one is
                                // enough to mark the mission.
                                break;
                            }
                        }
                    }
                }
            }

            // 報酬ミッションに自由ミッションの報酬を追加
            lResultMissionData[lMissionIdArray.Length] = new ResultMissionData();
            // The trailing entry has only its reward set, to mission_reward_full; id, description
            // and status keep their default values.
            lResultMissionData[lMissionIdArray.Length].reward = lEventQuestRewardMasterData.mission_reward_full;

            return lResultMissionData;
        }
    }
}
