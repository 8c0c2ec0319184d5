/*
 * Unpacks the event-quest battle finish reply into ServerDataPool. Execute packs the scalar quest
 * results into an EventQuestFinishData and the crush-fort fields into a ResultCrushFortBonusData.
 * It then clears six data types and adds the user, reward, first reward, finish data, ranking and
 * crush-fort bonus objects.
 */
using UnityEngine;
using Scramble.Lib.Api;
using System;
using Scramble.Game.Master;

namespace Scramble.Game.Api{
[System.Serializable]
public class EventQuestBattleFinishResponse : AbstractApiResponse
{
	[SerializeField] public UserData user;
	[SerializeField] public int event_quest_id;
	[SerializeField] public RewardBasicData reward;
	[SerializeField] public FirstRewardData first_rewards;
	[SerializeField] public int treasure_box_id;
	[SerializeField] public int treasure_box_open_cost;
	[SerializeField] public bool is_campaign_box;
	[SerializeField] public int[] campaign_ids;
	[SerializeField] public int[] completed_mission_ids;
	[SerializeField] public ResultRankingData ranking;
	[SerializeField] public bool is_crush_fort_campaign;
	[SerializeField] public CrushFortBonusData[] crush_fort_bonuses;

	public EventQuestBattleFinishResponse () : base() {}

	public override void Execute ()
	{
		ServerDataPool pool = ServerDataPool.Instance;

		var questFinishData = new EventQuestFinishData();
		// The id is stored as text, so 42 becomes "42". The other fields are assigned directly,
		// and the arrays are shared by reference.
		questFinishData.event_quest_id = event_quest_id.ToString();
		questFinishData.treasure_box_id = treasure_box_id;
		questFinishData.treasure_box_open_cost = treasure_box_open_cost;
		questFinishData.completed_mission_ids = completed_mission_ids;
		questFinishData.is_campaign_box = is_campaign_box;
		questFinishData.campaign_ids = campaign_ids;

		// Wraps the campaign flag and the bonus array so they can be pooled together as one
		// ResultCrushFortBonusData entry.
		var resultCrushFortBonus = new ResultCrushFortBonusData ();
		resultCrushFortBonus.is_crush_fort_campaign = is_crush_fort_campaign;
		resultCrushFortBonus.crush_fort_bonuses = crush_fort_bonuses;

		// All six types are cleared before any is added, so none keeps entries from a previous
		// finish.
		pool.Clear(ServerDataPool.eDataType.UserData);
		pool.Clear(ServerDataPool.eDataType.RewardBasicData);
		pool.Clear(ServerDataPool.eDataType.FirstRewardData);
		pool.Clear (ServerDataPool.eDataType.EventQuestFinishData);
        pool.Clear(ServerDataPool.eDataType.ResultRankingData);
        pool.Clear(ServerDataPool.eDataType.ResultCrushFortBonusData);
		pool.AddData(ServerDataPool.eDataType.UserData, user);
		pool.AddData(ServerDataPool.eDataType.RewardBasicData, reward);
		pool.AddData(ServerDataPool.eDataType.FirstRewardData, first_rewards);
		pool.AddData (ServerDataPool.eDataType.EventQuestFinishData, questFinishData);
        pool.AddData(ServerDataPool.eDataType.ResultRankingData, ranking);
        pool.AddData(ServerDataPool.eDataType.ResultCrushFortBonusData, resultCrushFortBonus);
	}
}
}
