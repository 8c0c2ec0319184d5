using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// ユニットのサウンド: the voice and SE names of the unit's master row.
	/// </summary>
	public class UnitSound
	{
		private int m_unitId;
		private Player.ConnectionType m_ownerType;
		private string m_spawnVoice;
		private string m_spawnSe;
		private bool m_isEndSpawnVoice = true;

		public string attackVoice { get; private set; }
		public int attackVoiceIntervalCount { get; private set; }
		public string abilityVoice { get; private set; }
		public string attackSe { get; private set; }
		public string abilitySe { get; private set; }
		public string deadSe { get; private set; }
		public string moveSe { get; private set; }
		public int moveSeInterval { get; private set; }
		public int moveSeDelay { get; private set; }

		/// <summary>出現ボイスが鳴り終わったか (鳴らしていなければ true)</summary>
		public bool isEndSpawnVoice { get { return m_isEndSpawnVoice; } }

		public UnitSound(UnitRecord unitRecord, UnitArgBase unitArg, Player.ConnectionType ownerType)
		{
			Game.Master.UnitMasterData master = Game.Master.UnitMasterData.GetMaster(unitRecord.GetUnitId());
			m_unitId = unitRecord.GetUnitId();
			m_ownerType = ownerType;
			m_spawnVoice = master.spawn_voice;
			m_spawnSe = master.spawn_se;
			attackVoice = master.attack_voice;
			// Zero would make the attack voice's modulo throw; 1 means every attack.
			attackVoiceIntervalCount = master.attack_voice_interval_count > 0 ? master.attack_voice_interval_count : 1;
			abilityVoice = master.ability_voice;
			attackSe = master.attack_se;
			abilitySe = master.ability_se;
			deadSe = master.dead_se;
			moveSe = master.move_se;
			moveSeInterval = master.move_se_interval;
			moveSeDelay = master.move_se_delay;
		}

		public void PlaySpawnVoice()
		{
			if (string.IsNullOrEmpty(m_spawnVoice))
			{
				return;
			}
			m_isEndSpawnVoice = false;
			Utility.PlayVoice(m_spawnVoice, () => m_isEndSpawnVoice = true);
		}

		public void PlaySpawnSe()
		{
			Utility.PlaySE(m_spawnSe);
		}

		/// <summary>
		/// Records the unit's first appearance for its owner in this battle. The master rows name
		/// no jingle sound, so nothing more is played here.
		/// </summary>
		public void PlayFirstPlayJingle(InGameController controller)
		{
			if (controller.firstPlayJingleManager != null)
			{
				controller.firstPlayJingleManager.IsPlayedJingle(m_unitId, m_ownerType);
			}
		}
	}
}
