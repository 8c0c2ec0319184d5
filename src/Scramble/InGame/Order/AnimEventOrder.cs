/*
 * An order that carries only an animation-event trigger number. The owner is this device's own
 * connection type. Its scheduled time is board time 0, so OrderPool hands it out the first time
 * GetNextOrder is called with a target time of 0 or more.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;

namespace Scramble.InGame.Order {
    public class AnimEventOrder : OrderBase {

        public static readonly OrderType TYPE = OrderType.ANIM_EVENT_TRIGGER;

        private readonly int m_no;

        public AnimEventOrder(int orderId, int no) 
            : base(orderId, Utility.GetMyDeviceConnectionType(), TYPE, new BoardTime(0)) {

            m_no = no;
        }


        public int triggerNo { get { return m_no; } }

    }
}
