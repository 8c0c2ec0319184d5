/*
 * Holds the single result record of a finished quest: the reward box and its opening cost, the
 * campaign flag and ids, and the cleared mission ids. GetData reads it from index 0 of the pool's
 * QuestFinishData list. The constant key and an IsMatch that is always true treat it as one row.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	// クエスト終了時のデータ
	[Serializable]
	public class QuestFinishData : AbstractData
	{
		[SerializeField]
		public string quest_detail_id;    // クエスト詳細ID

		// INT お宝BOX
		[SerializeField]
		public int treasure_box_id;    // 報酬ボックスID
		[SerializeField]
		public int treasure_box_open_cost;    // 報酬ボックスを開くのに必要なベルメさんの数
		// BOOL 　キャンペーンの報酬BOXであるか否か
		[SerializeField]
		public bool is_campaign_box;
		// int[]　キャンペーンID
		[SerializeField]
		public int[] campaign_ids;
		// INT[] 　クリア済みミッションID
		[SerializeField]
		public int[] completed_mission_ids;

		public QuestFinishData() { }

		public override string PrimaryKey
		{
			get { return "0"; }
		}

		// ミッションクリア状況を確認
		public bool IsMissionClear(int mission_id)
		{
			// When the array is missing, no mission counts as cleared.
			if (completed_mission_ids == null)
			{
				return false;
			}

			return completed_mission_ids.Contains( mission_id);
		}

		public static QuestFinishData GetData()
		{
			ServerDataPool inst = ServerDataPool.Instance;
			QuestFinishData data = inst.GetList(ServerDataPool.eDataType.QuestFinishData).GetAtIdx( 0) as QuestFinishData;

			return data;
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			return true;
		}
	}
}
