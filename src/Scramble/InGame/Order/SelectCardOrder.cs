/*
 * An order that records which deck slot an owner selected, with the usual id, owner and scheduled
 * time.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;

namespace Scramble.InGame.Order {
    /// <summary>
    /// Its type is always SELECT_CARD.
    /// </summary>
    public class SelectCardOrder : OrderBase {

        public static readonly OrderType TYPE = OrderType.SELECT_CARD;
        /// <summary>
        /// The setter lets the deck slot be changed after the order is built.
        /// </summary>
        private int m_deckIndex;    // 選択したデッキ位置


        public SelectCardOrder(int orderId, int deckIdx, Player.ConnectionType ownerType, BoardTime scheduledTime) : base(orderId, ownerType, TYPE, scheduledTime) {
            m_deckIndex = deckIdx;
        }

        public int deckIndex {
            get { return m_deckIndex; }
            set { m_deckIndex = value; }
        }

    }
}
