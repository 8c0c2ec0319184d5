/*
 * Spawns CPU enemies for one wave on behalf of one owner. Initialize builds one spawner for each
 * usable enemy slot among the first 20 in the wave record. Update ticks every spawner, and each
 * spawner counts down a millisecond timer and rolls against its appear rate. On a successful roll
 * it asks the controller to play its card at a computed position, until its repop limit is
 * reached.
 */
using System.Collections.Generic;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Model;
using Scramble.InGame.Controller;
using Scramble.InGame.Util;

namespace Scramble.InGame {

	/// <summary>
	/// ウェーブごとのコントローラ
	/// </summary>
	public class WaveController {

		/// <summary>
		/// ウェーブの登場順を管理
		/// </summary>
		private class WaveEnemySpawner {

			private EnemiesRecord m_enemy;
			private WaveController m_wave;
			private int m_level;
			private CardRecord m_cardRecord;
			/// <summary>
			/// A master value of 0 is treated as 9999 spawn attempts.
			/// </summary>
			private int m_maxRepop;
			/// <summary>
			/// Counts spawn attempts, including ones whose position calculation fails.
			/// </summary>
			private int m_repop;

			/// <summary>
			/// Countdown in milliseconds to the next spawn roll.
			/// </summary>
			private BoardTime m_spawnTimer = new BoardTime(0);

			public WaveEnemySpawner (int lv, int maxRepop, EnemiesRecord enemyRecord, int cardId, WaveController owner) {
				m_wave = owner;
				m_enemy = enemyRecord;
				m_level = lv;
				m_cardRecord = MasterDataAccessor.GetCardRecord (cardId);
				m_maxRepop = maxRepop;
				if (m_maxRepop == 0) {
					m_maxRepop = 9999;
				}
				m_repop = 0;
				// The first countdown uses the first-appear time; every later one uses the appear
				// interval.
				m_spawnTimer.milliSec = m_enemy.GetFirstAppearTime ();
			}

			public void UpdateSpawn( InGameController igc )
			{
				// Each update removes one RESOLUTION_MSEC step, and two during mana bonus time. An
				// interval of N ms therefore lasts N / RESOLUTION_MSEC updates, or half as many
				// during the bonus.
				int time = TimeManager.RESOLUTION_MSEC;
				if( igc.rule.IsManaBonusTime() == true )
				{
					time *= 2;
				}

				m_spawnTimer.AddTime (-time);
				// The timer must go below zero, so a value of exactly 0 waits one more update. It
				// is reset whether or not the roll spawns, so a failed roll waits a full interval.
				if (m_spawnTimer.milliSec < 0) {
					int random = InGameRand.RangeInt (0, 99);
					if (random < m_enemy.GetAppearRate ()) {
						SendSpawnRequest(igc);
					}
					ResetTimer ();
				}
			}

			private void SendSpawnRequest(InGameController igc) {
				// Once m_repop reaches m_maxRepop, further successful rolls do nothing.
				if( m_repop < m_maxRepop)
				{
					m_repop++;
					F32Vector3 spawnPos;
					spawnPos = new F32Vector3 ();
					UnitRecord unitRecord = m_cardRecord.GetUnitRecord();
					// The card is played only if a spawn position could be calculated; the attempt
					// is counted either way.
					bool successCalcrate = SpawnPosCalcrator.CalcUnitSpawnPos(m_cardRecord, unitRecord, igc, m_enemy.GetAppearPos(), m_wave.ownerType, ref spawnPos);
					if (successCalcrate == true) {
						igc.UseCard(spawnPos, m_wave.ownerType, m_cardRecord, m_level, 0, m_enemy.IsBoss(), 0, 0);
					}
				}
			}


			private void ResetTimer () {
				m_spawnTimer.milliSec = m_enemy.GetAppearInterval ();
			}

		}

		private InGameController m_ingameController;
		private WavesRecord m_waveRecord;
		private Player.ConnectionType m_ownerType;
		private List<WaveEnemySpawner> m_enemies = new List<WaveEnemySpawner>();	// ウェーブにいる敵キャラたち

		public WaveController () {
		}


		public WavesRecord GetWave() {
			return m_waveRecord;
		}



		/// <summary>
		/// Spawners read this to calculate positions and to play cards for the right side.
		/// </summary>
		public Player.ConnectionType ownerType {
			get{ return m_ownerType; }
		}



		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="ingameController">インゲームコントローラ</param>
		/// <param name="waveRecord">ウェーブ</param>
		/// <param name="ownerType">オーナータイプ</param>
		/// <param name="offsetLevel">敵レベルの加算値</param>
		public void Initialize(InGameController ingameController, WavesRecord waveRecord, Player.ConnectionType ownerType, int offsetLevel) {
			m_ingameController = ingameController;
			m_waveRecord = waveRecord;
			m_ownerType = ownerType;
			// Clearing the list means a repeated Initialize replaces the old spawners instead of
			// adding to them.
			m_enemies.Clear ();

			// ウェーブにセットされた敵キャラ分ループする
			for (int i = 0; i < 20; i++) {
				// A slot is skipped when its enemy ID is 0, its card ID is 0 or the enemy's appear
				// position is NONE.
				int enemyId = m_waveRecord.GetEnemyID (i);
				if (enemyId == 0) {
					continue; 
				}

				int cardId = m_waveRecord.GetEnemyCardID(i);
				if( cardId == 0 )
				{
					continue;
				}


				EnemiesRecord enemyRecord = MasterDataAccessor.GetEnemiesRecord (enemyId);
				//敵AIの設置場所が 不明の 場合は
				if (enemyRecord.GetAppearPos () == Scramble.Game.Master.EnemiesMasterData.AppearPos.NONE) {
					continue;
				}

				// The spawn level is the slot's level plus offsetLevel. For example, level 5 with
				// offset 2 plays at level 7.
				WaveEnemySpawner spawner = new WaveEnemySpawner (m_waveRecord.GetEnemyLevel (i) + offsetLevel, m_waveRecord.GetEnemyRepop (i), enemyRecord, cardId, this);
				m_enemies.Add (spawner);
			}

		}

		public void Update() {
			// The debug flag stops all spawners in this wave, and their timers do not advance.
			if( InGameDebug.Instance.disableWave == true )
			{
				// ウェーブからのスポーンを無効
				return;
			}

			foreach (WaveEnemySpawner spawner in m_enemies) {
				spawner.UpdateSpawn( m_ingameController );
			}
		}

	}

}
