/*
 * Battle order of type USE_US that adds a spawn position to OrderBase: the constructor passes id,
 * owner, the fixed TYPE and scheduled time to the base class and keeps the position behind a
 * read-only property.
 */
using PRIVAVO.Unity.FixedPoint;
using static Scramble.InGame.Model.Player;

namespace Scramble.InGame.Order
{
	public class UseUSOrder : OrderBase
	{
		private F32Vector3 m_spawnPos;
		public static readonly OrderType TYPE = OrderType.USE_US;
		public F32Vector3 spawnPosition {
			get{ return this.m_spawnPos; }
		}

		/// <summary>
		/// コンストラクター
		/// </summary>
		public UseUSOrder(int orderId, ConnectionType ownerType, Scramble.InGame.Model.BoardTime scheduledTime, F32Vector3 spawnPos)
		: base(orderId, ownerType, TYPE, scheduledTime)
		{
			this.m_spawnPos = spawnPos;
		}
	}
}
