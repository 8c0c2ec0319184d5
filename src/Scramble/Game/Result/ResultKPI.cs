/*
 * Sends analytics events for early play milestones, keeping per-mode counters as JSON in local
 * settings under one key. Setup first asks IsCallKPI whether the mode is tracked and its counter
 * is still under the cap, then increments and reports the matching counter. Story quests count
 * only when won and only on Normal difficulty. Rank matches count whether won or not, and so do
 * room matches.
 */
using System;
using Norberex.BaseSystem;
using Scramble.Game.LocalSetting;
using Scramble.Game.Master;
using UnityEngine;

namespace Scramble.Game.Result
{
	public class ResultKPI : MonoBehaviour
	{
		[Serializable]
		public class CountData
		{
			public int questClearCount = 0;
			public int rankBattleCount = 0;
			public int roomBattleCount = 0;
		}

		
		static readonly string key = "resultKPI";

		/// <summary>
		/// KPI送る準備
		/// </summary>
		public static void Setup(string btlMode, bool isWin)
		{
			// Caps: quests while fewer than 17 are stored, rank while fewer than 16, and room
			// while fewer than 3. Example: a stored room count of 2 passes, becomes 3 and sends
			// "event3"; after that the mode stops reporting.
			if (!IsCallKPI(btlMode, isWin)) { return; }
			if (btlMode == "storyQuest")
			{
				//クエストクリア(通常)
				CallQuestClearKPI();
			}
			else if (btlMode == "vs")
			{
				//ランクマッチの戦闘
				CallRankBattleKPI();
			}
			else if (btlMode == "roomMatch")
			{
				//友達同士の戦闘
				CallRoomBattleKPI();
			}
		}

		/// <summary>
		/// 通常クエストクリアのKPI
		/// </summary>
		static void CallQuestClearKPI()
		{
			QuestFinishData finishData = QuestFinishData.GetData();
			QuestDetailMasterData questDetailData = QuestDetailMasterData.GetWithId(int.Parse(finishData.quest_detail_id));

			//通常クエスト以外は無視
			if (questDetailData.difficulty_enum != QuestDetailMasterData.eDifficulty.Normal) { return; }

			var questId = questDetailData.quest_id;

			//クエストIDの下2桁
			var questQuestion = int.Parse(questId.ToString().Substring(questId.ToString().Length - 2, 2));

			ResultKPI.CountData data = GetStarageData();
			data.questClearCount++;

			//クエストの下2桁が進行度と違う場合は送信しない
			if(data.questClearCount != questQuestion) { return; }

			MetapsAnalyticsScript.TrackEvent("single", "quest" + data.questClearCount);

			SetStrageData(data);
		}

		/// <summary>
		/// ランクマッチの戦闘のKPI
		/// </summary>
		static void CallRankBattleKPI()
		{
			ResultKPI.CountData data = GetStarageData();
			data.rankBattleCount++;
			
			// Counts 1–11 and 16 are sent; 12–15 are still counted and saved but produce no event.
			// The cap in IsCallKPI keeps the count from passing 16.
			if (data.rankBattleCount <= 11 || 16 <= data.rankBattleCount)
			{
				MetapsAnalyticsScript.TrackEvent("rank", "event" + data.rankBattleCount);
			}
			
			SetStrageData(data);
		}

		/// <summary>
		/// 友達同士の戦闘のKPI
		/// </summary>
		static void CallRoomBattleKPI()
		{
			ResultKPI.CountData data = GetStarageData();
			data.roomBattleCount++;

			MetapsAnalyticsScript.TrackEvent("room", "event" + data.roomBattleCount);
			
			SetStrageData(data);
		}

		/// <summary>
		/// KPIを呼ぶ判定
		/// </summary>
		static bool IsCallKPI(string btlMode, bool isWin)
		{
			ResultKPI.CountData data = GetStarageData();

			if (btlMode == "storyQuest" && isWin)
			{
				if (17 <= data.questClearCount) { return false; }
				
			}
			else if (btlMode == "vs")
			{
				if (16 <= data.rankBattleCount) { return false; }
				
			}
			else if (btlMode == "roomMatch")
			{
				if (3 <= data.roomBattleCount) { return false; }
				
			}
			else
			{
				return false;
			}

			return true;
		}
		
		static void SetStrageData(ResultKPI.CountData data)
		{
			string json = JsonUtility.ToJson(data);
			SettingOnStrage.instance.SetValue(key, json);
		}

		/// <summary>
		/// A missing or empty stored value yields a fresh all-zero counter set, so the first call
		/// of each mode starts from 1.
		/// </summary>
		static ResultKPI.CountData GetStarageData()
		{
			string data = SettingOnStrage.instance.GetValue(key);
			if (data == null || data == string.Empty)
			{
				return new ResultKPI.CountData();
			}

			return JsonUtility.FromJson<ResultKPI.CountData>(data);
		}
	}
}
