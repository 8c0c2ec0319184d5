/*
 * Forwards orders to one OrderPool and hands out order ids. Each device starts its id counter at a
 * different base, so orders from different devices keep separate id ranges. Because GetNewOrderId
 * increments first, the first id issued is one above the base.
 */
using Scramble.InGame.Model;

namespace Scramble.InGame.Order
{
    public class OrderManager
    {

        /// <summary>
        /// Start values of the id counter for visitor devices; HOME and any other type start from
        /// 1.
        /// </summary>
        private const int VISITOR_1_ORDER_ID_START = 10000;
        private const int VISITOR_2_ORDER_ID_START = 20000;
        private const int VISITOR_3_ORDER_ID_START = 30000;

        private OrderPool m_pool = new OrderPool();

        private int m_nextOrderId;


        public OrderManager() {
            m_nextOrderId = 1;
            // The device's own connection type picks the id range.
            if (Utility.GetMyDeviceConnectionType() == Player.ConnectionType.VISITOR_1) {
                m_nextOrderId = VISITOR_1_ORDER_ID_START; 
            }
            else if (Utility.GetMyDeviceConnectionType() == Player.ConnectionType.VISITOR_2) {
                m_nextOrderId = VISITOR_2_ORDER_ID_START;
            }
            else if (Utility.GetMyDeviceConnectionType() == Player.ConnectionType.VISITOR_3) {
                m_nextOrderId = VISITOR_3_ORDER_ID_START;
            }
        }


        public void AddOrder(OrderBase order) {
            // A null order is ignored.
            if (order != null) {
                m_pool.Add(order);
            }
        }

        public OrderBase GetNextOrder(BoardTime targetTime) {

            // Returns null when no order that is still pending is due by targetTime.
            OrderBase nextOrder = m_pool.GetNextOrder(targetTime);

            return nextOrder;
        }

        public int GetNewOrderId() {
            // The counter is incremented before use, so a VISITOR_1 device issues 10001 first and
            // a HOME device issues 2.
            ++m_nextOrderId;
            return m_nextOrderId;
        }

    }
}
