/*
 * Tracks one player's mana. UpdateMana adds regeneration up to the limit and UseMana spends it
 * down to zero. A limit-break state, entered through AddLimitBreakMana, stops regeneration until
 * mana drops back below the limit.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model
{
	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false)]
	public class Mana
	{
		/// <summary>
		/// Mana starts at 5 of a limit of 10, and ResetMana overwrites the start value from master
		/// data.
		/// </summary>
		private FFloat32 m_mana = new FFloat32(5);
		private FFloat32 m_baseSpeed = new FFloat32(1);
		private FFloat32 m_limit = new FFloat32(10);
		private bool m_limitBreak = false;
		private FFloat32 m_extraManaBoostRatio = new FFloat32(1);
		private FFloat32 m_manaBonusTimeMagnification = new FFloat32(1);

		public FFloat32 manaValue	{ get { return m_mana; } set { m_mana = value; } }
		public FFloat32 baseSpeed	{ get { return m_baseSpeed; } set { m_baseSpeed = value; } }
		public FFloat32 limit		{ get { return m_limit; } }

		/// <summary>
		/// True once mana has reached or passed the limit.
		/// </summary>
		public bool IsManaMax()
		{
			if (m_limit > m_mana)
				return false;

			return true;
		}

		public void SetExtraManaBoostRatio(FFloat32 ratio)
		{
			m_extraManaBoostRatio = ratio;
		}

		public void ResetMana()
		{
			m_mana = new FFloat32(Game.Master.ConstantMasterData.GetInt("mana_start_value"));
		}

		public void ResetWaveMana()
		{
			var waveStartManaFFloat32 = new FFloat32(Game.Master.ConstantMasterData.GetInt("wave_mana_start_value"));
			
			if( GameDefines.QUEST_MANA_ALWAYS_RESET )
			{
				m_mana = waveStartManaFFloat32;
			}
			else
			{ 
				// Without the always-reset flag, the wave start value can only lower mana, never
				// raise it.
				if( waveStartManaFFloat32 < m_mana )
					m_mana = waveStartManaFFloat32;
			}
		}

		public void UpdateMana(FFloat32 bonusRatio)
		{
			
			if (m_limitBreak) {
				UpdateBreak();
			}
			else {
				UpdateNormal(bonusRatio);
			}
		}

		private void UpdateNormal(FFloat32 bonusRatio)
		{
			FFloat32 manaPerMsec = CalcManaPerMsec();
			manaPerMsec *= bonusRatio;

			if (InGameDebug.Instance.unlimitedMana) {
				manaPerMsec *= 12;
			}
			
			// The per-millisecond rate, times the bonus, times 12 in debug unlimited mode, is
			// multiplied by 60 and added on each call.
			FFloat32 manaFrame = manaPerMsec * 60;
			AddMana(manaFrame);
		}

		private FFloat32 CalcManaPerMsec()//[ms]
		{
			FFloat32 manaPerMsec = new FFloat32(GameDefines.MANA_PER_SEC) / 1000;
			// All three speed factors default to 1, which leaves the base rate of MANA_PER_SEC /
			// 1000.
			FFloat32 baseSpeed = m_baseSpeed * m_extraManaBoostRatio * m_manaBonusTimeMagnification;
			manaPerMsec *= baseSpeed;
	
			return manaPerMsec;
		}

		private void UpdateBreak()
		{
			// Limit break ends once mana has fallen below the normal limit.
			if (m_mana < m_limit) {
				m_limitBreak = false;
			}
		}

		public void AddLimitBreakMana(FFloat32 add)
		{
			int upToBreakLimit = Game.Master.ConstantMasterData.GetInt("reduction_mana_limit");
			
			// Mana is added only while it is below the master reduction_mana_limit value, and it
			// may then go past m_limit. The flag is set either way.
			if ( m_mana < upToBreakLimit ) {
				m_mana += add;
			}
			
			m_limitBreak = true;
		}
		
		public void AddMana(FFloat32 add)
		{
			m_mana += add;

			if (m_mana > m_limit) {
				m_mana = m_limit;
			}
		}

		public void AddMana(int add)
		{
			FFloat32 addMana = new FFloat32(add);
			AddMana(addMana);
		}

		public void UseMana(FFloat32 mana)
		{
			m_mana -= mana;
			if (m_mana < FFloat32.kZero)
			{
				m_mana = FFloat32.kZero;
			}
		}
	}
}
