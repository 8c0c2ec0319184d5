/*
 * Stores the event-battle listing in ServerDataPool. Execute clears six data types and adds each
 * received array. It then builds one EventData array from the embedded event_data of the coliseum
 * battles followed by the event battles.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api{
[System.Serializable]
public class EventBattleResponse : AbstractApiResponse
{
	[SerializeField] public BattleGetData[] battles;
	[SerializeField] public EventBattleData[] coliseum_battles;
	[SerializeField] public EventBattleData[] event_battles;
	[SerializeField] public EventConditionData[] event_conditions;
	[SerializeField] public UserColiseumData[] user_coliseums;
	[SerializeField] public BattleMaintenanceData[] maintenances;

	public EventBattleResponse () : base() {}

	public override void Execute ()
	{
		ServerDataPool pool = ServerDataPool.Instance;

		// All clears run before any add, so no type keeps entries from an earlier listing.
		pool.Clear (ServerDataPool.eDataType.BattleGetData);
		pool.Clear (ServerDataPool.eDataType.EventConditionData);
		pool.Clear (ServerDataPool.eDataType.EventBattleData);
		pool.Clear (ServerDataPool.eDataType.EventData);
		pool.Clear (ServerDataPool.eDataType.UserColiseumData);
		pool.Clear (ServerDataPool.eDataType.BattleMaintenanceData);
		pool.AddData (ServerDataPool.eDataType.BattleGetData, battles);
		pool.AddData (ServerDataPool.eDataType.EventConditionData, event_conditions);
		// Coliseum and event battles both go into EventBattleData with no Clear between the two
		// calls, so the second call does not wipe the first.
		pool.AddData (ServerDataPool.eDataType.EventBattleData, coliseum_battles);
		pool.AddData (ServerDataPool.eDataType.EventBattleData, event_battles);
		pool.AddData (ServerDataPool.eDataType.UserColiseumData, user_coliseums);
		pool.AddData (ServerDataPool.eDataType.BattleMaintenanceData, maintenances);

		// Both arrays must be non-null, since their Length is read. For example, 2 coliseum and 3
		// event battles give length 5, with the coliseum entries at indexes 0–1 and the event
		// entries at 2–4.
		int length = coliseum_battles.Length + event_battles.Length;
		var eventDatas = new EventData[length];

		int index = coliseum_battles.Length;
		for (int i = 0; i < index; i++) {
			eventDatas [i] = coliseum_battles [i].event_data;
		}
		for (int i = 0; i < event_battles.Length; i++) {
			eventDatas [i + index] = event_battles [i].event_data;
		}
		pool.AddData (ServerDataPool.eDataType.EventData, eventDatas);
	}
}
}
