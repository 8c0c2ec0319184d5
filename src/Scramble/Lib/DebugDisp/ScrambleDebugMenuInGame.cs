/*
 * Debug menu that starts a battle against up to eight hand-entered enemies. The start button runs
 * a coroutine that waits for the quest API, then overwrites one wave entry in ServerDataPool with
 * the typed card ids and levels. It makes sure a quest-detail entry with a fixed id is in the pool
 * and builds player battle data from the active deck. Then it changes to the InGame scene and
 * calls the Setup callback.
 */
namespace Scramble.Lib.DebugDisp
{
	using Norberex.BaseSystem.Scene;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class ScrambleDebugMenuInGame : ScrambleDebugMenuBase
	{
		/// <summary>
		/// One enemy slot: an id field and a level field, serialized so each slot can be assigned
		/// in the inspector.
		/// </summary>
		[Serializable]
		private class Enemy
		{
			[SerializeField]
			public InputField	idInputField;
			[SerializeField]
			public InputField	levelInputField;

			/// <summary>
			/// Both values are parsed on every read, so an empty or non-numeric field throws; all
			/// eight slots need numbers before start.
			/// </summary>
			public int id		{ get {return int.Parse(this.idInputField.text); } }
			public int level	{ get {return int.Parse(this.levelInputField.text); } }

			public void ResetInputField()
			{
				this.idInputField.text = string.Empty;
				this.levelInputField.text = string.Empty;
			}
		}

		[SerializeField]
		private Enemy	m_enemy1;

		[SerializeField]
		private Enemy	m_enemy2;

		[SerializeField]
		private Enemy	m_enemy3;

		[SerializeField]
		private Enemy	m_enemy4;

		[SerializeField]
		private Enemy	m_enemy5;

		[SerializeField]
		private Enemy	m_enemy6;

		[SerializeField]
		private Enemy	m_enemy7;

		[SerializeField]
		private Enemy	m_enemy8;

		[SerializeField]
		private Button	m_startBtn;

		Action	m_callback;

		public override void Setup(Action callback)
		{
			m_callback = callback;

			// Runs as a coroutine because StartInGame yields on an API request before it edits the
			// pool.
			m_startBtn.onClick.AddListener(()=> {
				StartCoroutine(this.StartInGame());
			});
		}

		public override void ResetMenu()
		{
			m_enemy1.ResetInputField();
			m_enemy2.ResetInputField();
			m_enemy3.ResetInputField();
			m_enemy4.ResetInputField();
			m_enemy5.ResetInputField();
			m_enemy6.ResetInputField();
			m_enemy7.ResetInputField();
			m_enemy8.ResetInputField();
		}

		private IEnumerator StartInGame()
		{
			// Waits for the quest request to finish before the pool lists below are read and
			// replaced.
			yield return Apis.Api_GetQuest();
			SetEnemyData();
			SetQuestDetailData();

			var	sceneArg = new Dictionary<string, object>() {
				{ "battleUserData", GetBattleData() },
				{ "worldId", 1001 },
				{ "areaId", 1001 },
				{ "chapterId", 10011 },
				{ "btlMode", "storyQuest" },
				{ "dispScenario", false }
			};
			SceneChanger.Instance.Change("InGame", sceneArg);

			m_callback();
		}

		private void SetQuestDetailData()
		{
			ServerDataPool		pool = ServerDataPool.Instance;

			{
				// An entry that is found and has a non-zero id is used as it is. Otherwise the
				// listed fields are copied from QuestDetailMasterAllData into a new object, which
				// is appended to the pool.
				QuestDetailMasterData	questDetailMasterData = QuestDetailMasterData.GetWithId(201010101);
				if ((questDetailMasterData == null) || (questDetailMasterData.id == 0)) {
					QuestDetailMasterAllData	questDetailMasterAllData = QuestDetailMasterAllData.GetMaster(201010101);
					questDetailMasterData = new QuestDetailMasterData();
					questDetailMasterData.id = questDetailMasterAllData.id;
					questDetailMasterData.quest_id = questDetailMasterAllData.quest_id;
					questDetailMasterData.help_sentence = questDetailMasterAllData.help_sentence;
					questDetailMasterData.pickup_card_id = questDetailMasterAllData.pickup_card_id;
					questDetailMasterData.boss_card_id = questDetailMasterAllData.boss_card_id;
					questDetailMasterData.difficulty = questDetailMasterAllData.difficulty;
					questDetailMasterData.consume_stamina = questDetailMasterAllData.consume_stamina;
					questDetailMasterData.quest_reward_id = questDetailMasterAllData.quest_reward_id;
					questDetailMasterData.continuable = questDetailMasterAllData.continuable;
					questDetailMasterData.game_time = questDetailMasterAllData.game_time;
					questDetailMasterData.mana_twice_start_time = questDetailMasterAllData.mana_twice_start_time;
					questDetailMasterData.wave_id1 = questDetailMasterAllData.wave_id1;
					questDetailMasterData.bg_sound_set_id = questDetailMasterAllData.bg_sound_set_id;

					// The pool is cleared and refilled with the old entries plus the new one,
					// because AddData here takes the whole array.
					var	questDetailMasterDatas = pool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).GetDataAll<QuestDetailMasterData>();
					List<QuestDetailMasterData>	questDetailList = new List<QuestDetailMasterData>();
					questDetailList.AddRange(questDetailMasterDatas);
					questDetailList.Add(questDetailMasterData);
					pool.Clear(ServerDataPool.eDataType.QuestDetailMasterData);
					pool.AddData(ServerDataPool.eDataType.QuestDetailMasterData, questDetailList.ToArray());
				}
			}
		}

		private void SetEnemyData()
		{
			ServerDataPool				pool = ServerDataPool.Instance;
			var		wavesMasterDatas = pool.GetList(ServerDataPool.eDataType.WavesMasterData).GetDataAll<WavesMasterData>();
			var		enemyData = WavesMasterData.GetMaster(2010101011);

			List<WavesMasterData>	enemyDataList = new List<WavesMasterData>();
			enemyDataList.AddRange(wavesMasterDatas);
			// Remove drops the fixed-id wave from the copy when the list holds it. After its enemy
			// fields are overwritten it is appended again, so it ends up last in the refilled pool
			// list.
			enemyDataList.Remove(enemyData);

			enemyData.enemy1_card_id = m_enemy1.id;
			enemyData.enemy1_level = m_enemy1.level;
			enemyData.enemy2_card_id = m_enemy2.id;
			enemyData.enemy2_level = m_enemy2.level;
			enemyData.enemy3_card_id = m_enemy3.id;
			enemyData.enemy3_level = m_enemy3.level;
			enemyData.enemy4_card_id = m_enemy4.id;
			enemyData.enemy4_level = m_enemy4.level;
			enemyData.enemy5_card_id = m_enemy5.id;
			enemyData.enemy5_level = m_enemy5.level;
			enemyData.enemy6_card_id = m_enemy6.id;
			enemyData.enemy6_level = m_enemy6.level;
			enemyData.enemy7_card_id = m_enemy7.id;
			enemyData.enemy7_level = m_enemy7.level;
			enemyData.enemy8_card_id = m_enemy8.id;
			enemyData.enemy8_level = m_enemy8.level;
			enemyDataList.Add(enemyData);

			pool.Clear(ServerDataPool.eDataType.WavesMasterData);
			pool.AddData(ServerDataPool.eDataType.WavesMasterData, enemyDataList.ToArray());
		}

		private BattleUserData GetBattleData()
		{
			ServerDataPool			pool = ServerDataPool.Instance;

			UserMyDeckList			myDeckDataList = pool.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
			// The active deck is found by matching deck_no against the id returned by
			// GetActiveDeckId.
			UserMyDeckData			myDeckData = myDeckDataList.Search("deck_no", myDeckDataList.GetActiveDeckId()) as UserMyDeckData;
			UserData				userData = UserData.GetData();

			BattleUserData			battleData = new BattleUserData();
			battleData.SetDeck(myDeckData, false);
			battleData.Shuffle();	// シャッフル無しでカードが同じ位置になる為に不具合が発生する

			// With no user data, level, name, ids and the other user fields keep BattleUserData's
			// defaults.
			if (userData != null) {
				battleData.level = userData.level;
				battleData.name = userData.name;
				battleData.userId = userData.id;
				battleData.exp = userData.exp;
				battleData.iconId = userData.icon_id;
				battleData.isPromotion = userData.is_promotion;
			}

			// These fixed ids go with the quest-detail id used in SetQuestDetailData.
			battleData.questId = 10001;
			battleData.questDetailId = 201010101;

			return	battleData;
		}
	}
}
