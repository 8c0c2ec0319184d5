/*
 * Reports a finished quest with its history id, result and achievement as a JSON POST. Execute
 * stores the returned user data, first-clear rewards, a QuestFinishData summary, the ranking, the
 * per-mission results and the crush-fort bonus in ServerDataPool, clearing each slot first.
 * GetMissionData builds the mission rows from the pool and reads the QuestFinishData that Execute
 * has just stored, so the order of the adds matters.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    public class QuestFinishRequestJob : AbstractApiRequestJob<QuestFinishResponse>
    {
        public QuestFinishRequestJob(ReqParam param)
        : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {

        }

        static string URL { get { return ServerURL.CreateApiURL("api/quests/finish"); } }

        [System.Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            [SerializeField] int user_quest_detail_history_id;
            [SerializeField] int result;
            [SerializeField] Achievement achievement;

            public ReqParam(int _user_quest_detail_history_id, int _result, Achievement _achievement)
            {
                this.user_quest_detail_history_id = _user_quest_detail_history_id;
                this.result = _result;
                this.achievement = _achievement;
            }
        }
    }

    [System.Serializable]
    public class QuestFinishResponse : AbstractApiResponse
    {

        [SerializeField] public UserData user;
        [SerializeField] public FirstRewardData first_rewards;
        [SerializeField] public string quest_detail_id;
        [SerializeField] public int[] completed_mission_ids;
        /// <summary>
        /// Named to match its serialized key; Execute copies it into
        /// QuestFinishData.treasure_box_id.
        /// </summary>
        [SerializeField] public int trasure_box_id;
        [SerializeField] public int treasure_box_open_cost;
        [SerializeField] public bool is_campaign_box;
        [SerializeField] public int[] campaign_ids;
        [SerializeField] public ResultRankingData ranking;
        [SerializeField] public bool is_crush_fort_campaign;
        /// <summary>
        /// Stored together with is_crush_fort_campaign in one ResultCrushFortBonusData.
        /// </summary>
        [SerializeField] public CrushFortBonusData[] crush_fort_bonuses;

        /// <summary>
        /// Does not call base.Execute. All six slots are cleared before any are filled, so no
        /// result from an earlier quest survives.
        /// </summary>
        public override void Execute()
        {
            var serverPool = ServerDataPool.Instance;

            var questFinish = new Scramble.Game.Master.QuestFinishData();
            questFinish.quest_detail_id = this.quest_detail_id;
            questFinish.treasure_box_id = this.trasure_box_id;
            questFinish.treasure_box_open_cost = treasure_box_open_cost;
            questFinish.completed_mission_ids = completed_mission_ids;
            questFinish.is_campaign_box = this.is_campaign_box;
            questFinish.campaign_ids = this.campaign_ids;

            var crushFortBonusData = new ResultCrushFortBonusData();
            crushFortBonusData.is_crush_fort_campaign = this.is_crush_fort_campaign;
            crushFortBonusData.crush_fort_bonuses = this.crush_fort_bonuses;

            serverPool.Clear(ServerDataPool.eDataType.UserData);
            serverPool.Clear(ServerDataPool.eDataType.FirstRewardData);
            serverPool.Clear(ServerDataPool.eDataType.QuestFinishData);
            serverPool.Clear(ServerDataPool.eDataType.ResultRankingData);
            serverPool.Clear(ServerDataPool.eDataType.ResultMissionData);
            serverPool.Clear(ServerDataPool.eDataType.ResultCrushFortBonusData);
            serverPool.AddData(ServerDataPool.eDataType.UserData, user);
            serverPool.AddData(ServerDataPool.eDataType.FirstRewardData, first_rewards);
            serverPool.AddData(ServerDataPool.eDataType.QuestFinishData, questFinish);
            serverPool.AddData(ServerDataPool.eDataType.ResultRankingData, ranking);
            serverPool.AddData(ServerDataPool.eDataType.ResultMissionData, GetMissionData());
            serverPool.AddData(ServerDataPool.eDataType.ResultCrushFortBonusData, crushFortBonusData);
        }

        /// <summary>
        /// Looks up the quest detail master by the finished quest's detail id, and then the quest
        /// reward master by that detail's quest_reward_id. It returns one row per mission plus a
        /// final row holding only mission_reward_full. For example, with three missions where the
        /// second is cleared in this run and the first was cleared earlier, the result is
        /// AlreadyClear, NowClear, NotClear, then the full-reward row.
        /// </summary>
        ResultMissionData[] GetMissionData()
        {
            var serverPool = ServerDataPool.Instance;
            // Stored user progress, used to tell missions cleared in earlier runs apart from
            // missions never cleared.
            var user_mission = serverPool.GetList(ServerDataPool.eDataType.UserQuestMissionData).GetDataAll<UserQuestMissionData>();
            var questFinish = serverPool.GetList(ServerDataPool.eDataType.QuestFinishData).GetAtIdx(0) as QuestFinishData;
            var quest_detail = serverPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).Search(questFinish.quest_detail_id) as QuestDetailMasterData;
            var questReward = serverPool.GetList(ServerDataPool.eDataType.QuestRewardMasterData).Search(quest_detail.quest_reward_id.ToString()) as QuestRewardMasterData;

            var missions = questReward.GetMissionList();
            var rewards = questReward.GetMissionRewardList();
            // The rewards list is indexed in step with missions, so it needs at least as many
            // entries.
            var result = new ResultMissionData[missions.Length + 1];

            for (int i = 0; i < missions.Length; i++)
            {
                result[i] = new ResultMissionData();
                result[i].id = missions[i].id;
                result[i].description = missions[i].description;
                result[i].reward = rewards[i];
                result[i].status = ResultMissionData.eStatus.NotClear;
                if (missions != null)
                {
                    // A clear in this run wins over any earlier record, so the row shows NowClear.
                    if (questFinish.IsMissionClear(missions[i].id))
                    {
                        result[i].status = ResultMissionData.eStatus.NowClear;
                    }
                    else
                    {
                        foreach (var um in user_mission)
                        {
                            // All three must match: mission id, numeric quest detail id and a
                            // completed_at above zero. quest_detail_id must parse as an int, and
                            // it is parsed again for each record.
                            if (um.mission_id == missions[i].id &&
                                um.quest_detail_id == int.Parse(questFinish.quest_detail_id) &&
                                um.completed_at > 0)
                            {
                                result[i].status = ResultMissionData.eStatus.AlreadyClear;
                                break;
                            }
                        }
                    }
                }
            }
            // The extra row keeps its default status and id; only its reward is set.
            result[missions.Length] = new ResultMissionData();
            result[missions.Length].reward = questReward.mission_reward_full;
            return result;
        }
    }
}
