/*
 * Drives the whole result screen in order. On a win it first stores arcana recovery data, then
 * runs the new-open check. Next it runs the quest result for cleared story, sub or event quests,
 * or the battle result for match types; on a win it also reports achievements, and for any battle
 * it sets a shop badge. It shows the new-open popups last. Each stage is a component started with
 * a callback that sets a shared flag the coroutine polls. During a tutorial every stage is skipped
 * and only the end callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Scene;

namespace Scramble.Game.Result
{
	public class Menu_Result : MonoBehaviour
	{

		//--------　メニューパーツ　--------

		[SerializeField]
		private MenuParts_ResultQuest m_cQuest;
		[SerializeField]
		private MenuParts_ResultBattle m_cBattle;
		[SerializeField]
		private MenuParts_ResultNewOpen m_cNewOpen;


		//--------　基本情報　--------

		private SceneRoot_Result m_resultRoot;
		private Action m_endCallback;

		/// <summary>
		/// Inclusive bounds of the arena-rank range that can light the shop badge.
		/// </summary>
		private const int m_shopRankMin = 3;
		private const int m_shopRankMax = 13;



		//--------　初期化　--------

		public void Setup(SceneRoot_Result argRootResult, Action endCallback)
		{
			m_resultRoot = argRootResult;
			m_endCallback = endCallback;

			StartCoroutine(coResultFlow());
		}



		//--------　結果シーンの流れ　--------

		IEnumerator coResultFlow()
		{
			bool			isEndAction		= false;
			// When this is true, all result stages are skipped.
			bool			isTutorial		= TutorialManager.Instance.isTutorialing();

			if (!isTutorial)
			{
				//////////
				//新規オープンチェック前にアーカナ回復情報を格納
				if(winCode == 1)
				{
					//アーカナ回復情報の登録を行う
					ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ArcanaRecoveryData);
					// The pool entry is cleared first, so only the record built from this result
					// remains.
					ArcanaRecoveryData data = new ArcanaRecoveryData();
					data.CreateData(resultType);
					ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ArcanaRecoveryData, data);
				}

				//////////
				//新規オープンチェック
				yield return m_cNewOpen.Check(resultType);

				// クエストリザルト
				if(winCode == 1)
				{
					// Only a winning story, sub or event quest gets the quest result sequence.
					if (isStoryQuest || isSubQuest || isEventQuest)
					{
						isEndAction = false;
						m_cQuest.Setup(delegate ()
						{
							isEndAction = true;
						}, resultType, crushCampCount, crushFortCount);
						while (!isEndAction) { yield return null; }
					}
				}

				//////////
				//バトルリザルト
				if (isBattle)
				{
					isEndAction = false;
					m_cBattle.Setup(delegate ()
					{
						isEndAction = true;
					}, resultType, playerPoint, enemyPoint, winCode, crushCampCount, crushFortCount);
					while (!isEndAction) { yield return null; }

					//////////
					//アチーブメント報告処理

					if (winCode == 1)
					{
						UserData userData = UserData.GetData();
						// 各達成状況報告
						Scramble.Game.Master.AchievementData[] AchievementList = Scramble.Lib.Api.ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.AchievementData).GetDataAll<Scramble.Game.Master.AchievementData>();

						// Every achievement entry in the pool is reported, and the flow waits for
						// the report to finish.
						yield return AchievementManager.ReportAchievement(AchievementList, null);

					}

					//////////
					//店解放バッジ判定処理
					BattleStartData startData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleStartData).GetAtIdx(0) as BattleStartData;
					BattleFinishData finishData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleFinishData).GetAtIdx(0) as BattleFinishData;

					if (startData != null && finishData != null)
					{
						int prevRank = startData.arena_rank;
						int nowRank = finishData.arena_rank;

						// For example, a rise from rank 2 to 3 sets the badge, 13 to 14 does not,
						// and an unchanged rank does not.
						if (nowRank > prevRank && nowRank >= m_shopRankMin && nowRank <= m_shopRankMax)
						{
							Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Shop, true);
						}
					}
				}

				//////////
				// 新規オープン表示
				isEndAction = false;
				// Runs after the quest and battle stages and shows what Check collected earlier,
				// or ends at once when nothing is new.
				m_cNewOpen.Setup(delegate ()
				{
					isEndAction = true;
				});
				while (!isEndAction) { yield return null; }
			}


			////////	終了処理
			if (m_endCallback != null) { m_endCallback(); }
		}



		//--------　プロパティ　--------

		// 結果タイプ
		private SceneRoot_Result.eResultType resultType { get { return m_resultRoot.resultType; } }
		/// <summary>
		/// These flags and the values below are read live from the scene root passed to Setup.
		/// </summary>
		private bool isStoryQuest { get { return m_resultRoot.isStoryQuest; } }
		private bool isSubQuest { get { return m_resultRoot.isSubQuest; } }
		private bool isEventQuest { get { return m_resultRoot.isEventQuest; } }

		// 戦闘系か
		private bool isBattle
		{ get { return m_resultRoot.isRankMatch || m_resultRoot.isEventMatch || m_resultRoot.isEventQuestMatch; } }

		// 勝者
		private int winCode		{ get { return m_resultRoot.winCode; } }

		// バトルのポイント
		private int playerPoint { get { return m_resultRoot.playerPoint; } }	// 自軍ポイント
		private int enemyPoint	{ get { return m_resultRoot.enemyPoint; } }		// 敵軍ポイント

		// クエストの破壊数
		private int crushCampCount { get { return m_resultRoot.crushCampCount; } }
		private int crushFortCount { get { return m_resultRoot.crushFortCount; } }
	}
}
