/*
 * An order to use the card in a deck slot, with the position where its unit should appear, for a
 * given owner and scheduled board time.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;

namespace Scramble.InGame.Order {
    /// <summary>
    /// Its type is always USE_CARD.
    /// </summary>
    public class UseCardOrder : OrderBase {

        public static readonly OrderType TYPE = OrderType.USE_CARD;

        private int m_deckIndex;    // 使用したデッキ位置
        /// <summary>
        /// The position given to the constructor replaces this default; after that it can only be
        /// read.
        /// </summary>
        private F32Vector3 m_spawnPos = new F32Vector3();   // ユニットを出現させる位置

        public UseCardOrder(int orderId, int deckIdx, Player.ConnectionType ownerType, BoardTime scheduledTime, F32Vector3 spawnPos) : base(orderId, ownerType, TYPE, scheduledTime) {
            m_deckIndex = deckIdx;
            m_spawnPos = spawnPos;
        }

        public int deckIndex {
            get { return m_deckIndex; }
            set { m_deckIndex = value; }
        }
        public F32Vector3 spawnPosition {
            get { return m_spawnPos; }
        }
    }
}
