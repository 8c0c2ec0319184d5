/*
 * Turns the reply to finishing an event sub-quest into pooled result data. Execute packs the
 * scalar fields into a SubQuestFinishData and the crush-fort fields into a
 * ResultCrushFortBonusData, clears seven pool types, and then adds the reply's user, rewards and
 * ranking together with the two built objects. GetMissionData reads the just-pooled
 * SubQuestFinishData back and walks the sub-quest master tables to build a per-mission status
 * list, which is pooled last. So the finish data has to be added before GetMissionData runs.
 */
using UnityEngine;
using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Common;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
    /// <summary>サブクエストクリアレスポンス
    [System.Serializable]
	public class SubQuestFinishResponse : Scramble.Lib.Api.AbstractApiResponse {
		//Fieldsにデータ構造体定義
        #region レスポンスパラメータ送受信用構造体
            #pragma warning disable 0649
			[SerializeField]
			public Scramble.Game.Master.UserData user = null;
			
            [SerializeField]
            public string event_quest_id = null;

            [SerializeField]
            public Scramble.Game.Master.RewardBasicData reward = null;

            [SerializeField]
            public Scramble.Game.Master.FirstRewardData first_rewards = null;

            [SerializeField]
            public int treasure_box_id;

            [SerializeField]
            public int treasure_box_open_cost;

            [SerializeField]
            public bool is_campaign_box;

            [SerializeField]
            public int[] campaign_ids = null;
            
            /// <summary>ミッション達成しているミッションID群（mission_id）</summary>
            [SerializeField]
            public int[] completed_mission_ids=null;

            [SerializeField]
            public Scramble.Game.Master.ResultRankingData ranking=null;

            [SerializeField]
            public bool is_crush_fort_campaign;

            [SerializeField]
            public Scramble.Game.Master.CrushFortBonusData[] crush_fort_bonuses;
            #pragma warning restore 0649
        #endregion

		public SubQuestFinishResponse() : base() {
		}

		public override void Execute() {
			//シングルトンインスタンスをオブジェクト化
            Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;

            // A fresh object is built on each call. completed_mission_ids is assigned by
            // reference, so the pooled data and this response share the same array.
            Scramble.Game.Master.SubQuestFinishData _data = new Scramble.Game.Master.SubQuestFinishData();
            _data.event_quest_id = event_quest_id;
            _data.treasure_box_id = treasure_box_id;
            _data.treasure_box_open_cost = treasure_box_open_cost;
            _data.completed_mission_ids = this.completed_mission_ids;    //クエストクリア時達成ミッション情報も登録
            _data.is_campaign_box = is_campaign_box;
            _data.campaign_ids = campaign_ids;

            // The campaign flag and the bonus array are wrapped together, so both land in one
            // pooled entry.
            Scramble.Game.Master.ResultCrushFortBonusData _crushFortBonusData = new ResultCrushFortBonusData();
            _crushFortBonusData.is_crush_fort_campaign = this.is_crush_fort_campaign;
            _crushFortBonusData.crush_fort_bonuses = this.crush_fort_bonuses;
            //既存データ削除
            serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.UserData);
			serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.RewardBasicData);
			serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.FirstRewardData);
            serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.SubQuestFinishData);
            serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.ResultRankingData);
            serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.ResultMissionData);
            serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.ResultCrushFortBonusData);

			//企画データインスタンスを作成
			serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.UserData, user);
			serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.RewardBasicData, reward);
			serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.FirstRewardData, first_rewards);
            serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.SubQuestFinishData, _data);
            serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.ResultRankingData, ranking);
            // This call must follow the SubQuestFinishData add above, because GetMissionData
            // fetches that entry from the pool instead of receiving _data.
            serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.ResultMissionData, this.GetMissionData());
            serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.ResultCrushFortBonusData, _crushFortBonusData);
		}

        /// <summary>
        /// Builds one ResultMissionData per mission of this sub-quest's reward set, plus a trailing
        /// entry for the full-clear reward. It follows a lookup chain through pooled master data:
        /// the finish data's event_quest_id finds the sub-quest master, its event_quest_detail_id
        /// finds the detail master, and its quest_reward_id finds the reward master that holds the
        /// mission and reward lists. Each link is cast with as, so when a Search finds nothing the
        /// next member access throws a NullReferenceException.
        /// </summary>
        private Scramble.Game.Master.ResultMissionData[] GetMissionData()
        {
            Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;

            // ECログで経過暦を取得します
            Scramble.Game.Master.UserSubQuestMissionData[] _userSubQuestMissionDatas = serverDataPool.GetList(Lib.Api.ServerDataPool.eDataType.UserSubQuestMissionData).GetDataAll<Scramble.Game.Master.UserSubQuestMissionData>();

            Scramble.Game.Master.SubQuestFinishData _subQuestFinishData = serverDataPool.GetList(Lib.Api.ServerDataPool.eDataType.SubQuestFinishData).GetAtIdx(0) as Scramble.Game.Master.SubQuestFinishData;
            Scramble.Game.Master.SubQuestMasterData _subQuestMasterData = serverDataPool.GetList(Lib.Api.ServerDataPool.eDataType.SubQuestMasterData).Search(_subQuestFinishData.event_quest_id) as Scramble.Game.Master.SubQuestMasterData;
            Scramble.Game.Master.SubQuestDetailMasterData _subQuestDetailMasterData = serverDataPool.GetList(Lib.Api.ServerDataPool.eDataType.SubQuestDetailMasterData).Search(_subQuestMasterData.event_quest_detail_id.ToString()) as Scramble.Game.Master.SubQuestDetailMasterData;
            Scramble.Game.Master.SubQuestRewardMasterData _subQuestRewardMasterData = serverDataPool.GetList(Lib.Api.ServerDataPool.eDataType.SubQuestRewardMasterData).Search(_subQuestDetailMasterData.quest_reward_id.ToString()) as Scramble.Game.Master.SubQuestRewardMasterData;
            Scramble.Game.Master.SubQuestMissionMasterData[] missions = _subQuestRewardMasterData.GetMissionList();
            // missionsRewards is indexed in step with missions, so reward i belongs to mission i.
            // It must hold at least as many entries as missions.
            Scramble.Game.Master.RewardMasterData[] missionsRewards = _subQuestRewardMasterData.GetMissionRewardList();

            // For example, with three missions the array has four slots: 0 to 2 for the missions
            // and 3 for the full-clear reward.
            ResultMissionData[] results = new ResultMissionData[missions.Length+1]; // 1個余分に足して、全踏破報酬用に取っておく

            for (int i = 0; i < missions.Length; i++)
            {
                results[i] = new ResultMissionData();
                results[i].id = missions[i].id;
                results[i].description = missions[i].description;
                results[i].reward = missionsRewards[i];
                // Status starts at NotClear and is raised at most once. It becomes NowClear when
                // this finish reported the mission; otherwise it becomes AlreadyClear when the
                // history shows an earlier completion.
                results[i].status = ResultMissionData.eStatus.NotClear;

                if (missions != null)
                {
                    // 今クリアしたもの（completed_mission_ids）
                    if (_subQuestFinishData.IsMissionClear(missions[i].id))
                    {
                        results[i].status = ResultMissionData.eStatus.NowClear;
                    } 
                    else 
                    {
                        // dbログ
                        foreach (Scramble.Game.Master.UserSubQuestMissionData _userSubQuestMissionData in _userSubQuestMissionDatas)
                        {
                            // A history row counts only when the mission id and quest id both
                            // match and completed_at is positive. event_quest_id is a string here,
                            // so it goes through int.Parse, which throws a FormatException if the
                            // string is not numeric. The first match ends the scan.
                            if (_userSubQuestMissionData.mission_id == missions[i].id && _userSubQuestMissionData.event_quest_id == int.Parse( _subQuestFinishData.event_quest_id) && _userSubQuestMissionData.completed_at > 0 )
                            {
                                results[i].status = ResultMissionData.eStatus.AlreadyClear;
                                break;
                            }
                        }
                    }
                }
            }
            // The trailing entry gets only the full-clear reward. Its id, description and status
            // keep whatever the ResultMissionData constructor sets.
            results[missions.Length] = new ResultMissionData();
            results[missions.Length].reward = _subQuestRewardMasterData.mission_reward_full;
           
            return results;
        }
	}
}
