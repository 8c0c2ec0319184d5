/*
 * Exposes one wave's master row through read-only getters: the battlefield, boss display, starting
 * mana and AI deck set, the camp and fort strengths, and twenty enemy slots. Create is the only
 * way in; it fetches the row once, and every getter reads that stored row. The four enemy getters
 * share GetEnemy, which packs one slot's four columns into a new array and picks one element by
 * its position.
 */
using Scramble.Game.Master;

namespace Scramble.Stub.MasterAccessor
{
	/// <summary>
	/// ウェーブ情報: 敵20枠と陣地・砦の強さ. Enemy slots are indexed from 0 (enemy1 is index 0).
	/// </summary>
	public class WavesRecord
	{
		/// <summary>
		/// Never null after construction, so no getter checks it.
		/// </summary>
		private WavesMasterData m_master;

		/// <summary>
		/// Private, so a record is built only through Create.
		/// </summary>
		private WavesRecord(int waveId)
		{
			// A missing row reads as an empty wave (every slot 0).
			m_master = WavesMasterData.GetMaster(waveId) ?? new WavesMasterData();
		}

		public static WavesRecord Create(int waveId)
		{
			return new WavesRecord(waveId);
		}

		/// <summary>
		/// Each getter returns its column as stored, and a missing row gives 0.
		/// </summary>
		public int GetBattleFieldID() { return m_master.battle_field_id; }
		public int GetBossDisplayID() { return m_master.boss_display_id; }
		public int GetInitialMana() { return m_master.initial_mana; }
		public int GetAIDeckSetID() { return m_master.ai_deck_set_id; }
		/// <summary>
		/// A non-zero AI deck set id marks the wave as AI-driven, so a missing row (id 0) gives
		/// false.
		/// </summary>
		public bool IsAI() { return m_master.ai_deck_set_id != 0; }

		// 陣地
		public int GetCampLevel() { return m_master.wave_base_level; }
		public int GetCampHp() { return m_master.wave_base_hp; }
		public int GetCampAttackPower() { return m_master.wave_base_attack; }
		public int GetCampBrokenPower() { return m_master.wave_base_break; }

		// 砦
		public int GetFortHp() { return m_master.wave_fort_hp; }
		public int GetFortAttackPower() { return m_master.wave_fort_attack; }
		public int GetFortBrokenPower() { return m_master.wave_fort_break; }

		// 敵
		public int GetEnemyID(int index) { return GetEnemy(index)[0]; }
		/// <summary>
		/// The index is 0-based, as in GetEnemyID: GetEnemyLevel(2) reads enemy3_level, and an
		/// index such as 20 or -1 gives 0 instead of throwing.
		/// </summary>
		public int GetEnemyLevel(int index) { return GetEnemy(index)[1]; }
		public int GetEnemyCardID(int index) { return GetEnemy(index)[2]; }
		public int GetEnemyRepop(int index) { return GetEnemy(index)[3]; }

		/// <summary>
		/// { id, level, card id, repop count } of slot index; out of range gives zeros.
		/// </summary>
		private int[] GetEnemy(int index)
		{
			WavesMasterData m = m_master;
			// Slot n maps to the columns named enemy(n+1), and each array keeps the order id,
			// level, card id, repop. That order must match the element positions the enemy getters
			// read.
			switch (index)
			{
				case 0: return new[] { m.enemy1_id, m.enemy1_level, m.enemy1_card_id, m.enemy1_repop_count };
				case 1: return new[] { m.enemy2_id, m.enemy2_level, m.enemy2_card_id, m.enemy2_repop_count };
				case 2: return new[] { m.enemy3_id, m.enemy3_level, m.enemy3_card_id, m.enemy3_repop_count };
				case 3: return new[] { m.enemy4_id, m.enemy4_level, m.enemy4_card_id, m.enemy4_repop_count };
				case 4: return new[] { m.enemy5_id, m.enemy5_level, m.enemy5_card_id, m.enemy5_repop_count };
				case 5: return new[] { m.enemy6_id, m.enemy6_level, m.enemy6_card_id, m.enemy6_repop_count };
				case 6: return new[] { m.enemy7_id, m.enemy7_level, m.enemy7_card_id, m.enemy7_repop_count };
				case 7: return new[] { m.enemy8_id, m.enemy8_level, m.enemy8_card_id, m.enemy8_repop_count };
				case 8: return new[] { m.enemy9_id, m.enemy9_level, m.enemy9_card_id, m.enemy9_repop_count };
				case 9: return new[] { m.enemy10_id, m.enemy10_level, m.enemy10_card_id, m.enemy10_repop_count };
				case 10: return new[] { m.enemy11_id, m.enemy11_level, m.enemy11_card_id, m.enemy11_repop_count };
				case 11: return new[] { m.enemy12_id, m.enemy12_level, m.enemy12_card_id, m.enemy12_repop_count };
				case 12: return new[] { m.enemy13_id, m.enemy13_level, m.enemy13_card_id, m.enemy13_repop_count };
				case 13: return new[] { m.enemy14_id, m.enemy14_level, m.enemy14_card_id, m.enemy14_repop_count };
				case 14: return new[] { m.enemy15_id, m.enemy15_level, m.enemy15_card_id, m.enemy15_repop_count };
				case 15: return new[] { m.enemy16_id, m.enemy16_level, m.enemy16_card_id, m.enemy16_repop_count };
				case 16: return new[] { m.enemy17_id, m.enemy17_level, m.enemy17_card_id, m.enemy17_repop_count };
				case 17: return new[] { m.enemy18_id, m.enemy18_level, m.enemy18_card_id, m.enemy18_repop_count };
				case 18: return new[] { m.enemy19_id, m.enemy19_level, m.enemy19_card_id, m.enemy19_repop_count };
				case 19: return new[] { m.enemy20_id, m.enemy20_level, m.enemy20_card_id, m.enemy20_repop_count };
				// Every index outside 0..19 gets four zeros, so it reads like an empty slot.
				default: return new int[4];
			}
		}
	}
}
