/*
 * Remembers, per owner, which unit IDs have already had their first-play jingle, so each unit's
 * jingle counts as new only once per owner. HOME and the three VISITOR owners each keep a separate
 * list.
 */
namespace Scramble.InGame.Model
{
	public class FirstPlayJingleManager
	{
		private System.Collections.Generic.List<int> m_homePlayedJingleUnitId;
		private System.Collections.Generic.List<int> m_visitor1PlayedJingleUnitId;
		private System.Collections.Generic.List<int> m_visitor2PlayedJingleUnitId;
		private System.Collections.Generic.List<int> m_visitor3PlayedJingleUnitId;

		public FirstPlayJingleManager()
		{
			m_homePlayedJingleUnitId = new System.Collections.Generic.List<int>();
			m_visitor1PlayedJingleUnitId = new System.Collections.Generic.List<int>();
			m_visitor2PlayedJingleUnitId = new System.Collections.Generic.List<int>();
			m_visitor3PlayedJingleUnitId = new System.Collections.Generic.List<int>();
		}

		/// <summary>
		/// Checks and records in one call. The first call for a unit and owner returns false and
		/// records it, and later calls return true. Any other owner type returns false and records
		/// nothing.
		/// </summary>
		public bool IsPlayedJingle(int unitId, Player.ConnectionType ownerType)
		{
			switch (ownerType)
			{
				case Player.ConnectionType.HOME:
					return CheckPlayed(m_homePlayedJingleUnitId, unitId);

				case Player.ConnectionType.VISITOR_1:
					return CheckPlayed(m_visitor1PlayedJingleUnitId, unitId);

				case Player.ConnectionType.VISITOR_2:
					return CheckPlayed(m_visitor2PlayedJingleUnitId, unitId);

				case Player.ConnectionType.VISITOR_3:
					return CheckPlayed(m_visitor3PlayedJingleUnitId, unitId);
			}

			return false;
		}

		private bool CheckPlayed(System.Collections.Generic.List<int> list, int Id)
		{
			if (list.Contains(Id)) {
				return true;
			}
			list.Add(Id);
			return false;
		}
	}
}
