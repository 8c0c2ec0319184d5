/*
 * Base data shared by every order: id, owner, type and scheduled board time, all fixed at
 * construction, plus an isDone flag. OrderPool sorts by the fixed fields, and the flag stops an
 * order from being handed out twice.
 */
using Scramble.InGame.Model;

namespace Scramble.InGame.Order {
    public abstract class OrderBase {

        private readonly Player.ConnectionType m_ownerType;
        private readonly int m_orderId;
        private readonly OrderType m_orderType;
        private readonly BoardTime m_scheduledTime;
        /// <summary>
        /// Set by OrderPool.GetNextOrder when the order is handed out, or by Done; the public
        /// setter can also clear it.
        /// </summary>
        private bool m_isDone;



        protected OrderBase(int orderId, Player.ConnectionType ownerType, OrderType orderType, BoardTime scheduledTime) {
            m_ownerType = ownerType;
            m_orderId = orderId;
            this.m_orderType = orderType;
            m_scheduledTime = scheduledTime;
        }



        public Player.ConnectionType ownerType {
            get { return m_ownerType; }
        }
        public int orderId { get { return m_orderId; } }
        public OrderType orderType { get { return m_orderType; } }
        /// <summary>
        /// The type as its underlying integer.
        /// </summary>
        public int orderTypeInt { get { return (int)m_orderType; } }
        public BoardTime scheduledTime { get { return m_scheduledTime; } }
        public bool isDone { get { return m_isDone; } set { m_isDone = value; } }

        /// <summary>
        /// Orderを実行したらこのメソッドを呼ぶ
        /// 無限実行を防ぐ
        /// </summary>
        protected void Done() {
            // Once set, OrderPool.GetNextOrder skips this order.
            m_isDone = true;
        }

    }

}
