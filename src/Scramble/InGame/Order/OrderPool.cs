/*
 * Keeps all orders in one sorted list and hands them out in that order once they are due. The sort
 * key is scheduled time, then owner, then order id. Orders that have been handed out are only
 * flagged as done and stay in the list.
 */
using Scramble.InGame.Model;
using System.Collections.Generic;
using System;

namespace Scramble.InGame.Order {

    public class OrderPool {

        /// <summary>
        /// One comparer shared by all pools.
        /// </summary>
        private static IComparer<OrderBase> m_comparer = new OrderComparer();
        private List<OrderBase> m_orderList = new List<OrderBase>();


        public OrderPool() {

        }

        public void Add(OrderBase order) {
            m_orderList.Add(order);
            // The whole list is re-sorted on each add, so GetNextOrder can return the first due
            // entry it finds.
            m_orderList.Sort(m_comparer);
        }


        public OrderBase GetNextOrder(BoardTime targetTime) {

            // Because the list is sorted, the first order that is not done and is due is the
            // earliest one.
            foreach (OrderBase order in m_orderList) {
                if (order.isDone) {    // isDoneかどうかのチェックは再奥
                    continue;
                }
                // An order scheduled later than targetTime is skipped; an order at exactly
                // targetTime is due.
                if (targetTime.milliSec < order.scheduledTime.milliSec) {
                    continue;
                }

                order.isDone = true;    // 無限実行を防ぐためにメソッドの外でセットする

                return order;
            }

            return null;
        }



        class OrderComparer : IComparer<OrderBase> {

            /// <summary>
            /// Earlier scheduled time comes first. Equal times fall back to the lower owner enum
            /// value, then to the lower orderId. Equal ids return 1, never 0.
            /// </summary>
            public int Compare(OrderBase a, OrderBase b) {
                int aTime = a.scheduledTime.milliSec;
                int bTime = b.scheduledTime.milliSec;

                if (aTime < bTime) {
                    return -1;
                }
                else if (aTime > bTime) {
                    return 1;
                }
                else {
                    if (a.ownerType != b.ownerType) {
                        // The difference of the two owners' enum values decides the order when
                        // their times are equal.
                        return (int)a.ownerType - (int)b.ownerType;
                    }
                    if (a.orderId < b.orderId) {
                        return -1;
                    }
                    else {
                        return 1;
                    }
                }
            }
        }
    }
}
