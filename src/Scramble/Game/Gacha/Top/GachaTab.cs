/*
 * Three-tab selector for event, premium and ticket gachas. Setup binds each tab to TabBtnCallback,
 * hides the event tab when no event exists and selects the default tab, which invokes the callback
 * at once. SetTicketNotice shows a badge with the total ticket count.
 */
using System;
using UnityEngine;
using static Extensions;
using Scramble.Game.Common;
using Scramble.Game.Master;

namespace Scramble.Game.Gacha.Top
{
    public class GachaTab : MonoBehaviour
    {
        public enum eTab
        {
            Event,
            Premium,
            Ticket,
        }

        [SerializeField]
        private MenuParts_ButtonSwitch m_eventBtn;
        [SerializeField]
        private MenuParts_ButtonSwitch m_premiumBtn;
        [SerializeField]
        private MenuParts_ButtonSwitch m_ticketBtn;

        [SerializeField]
        private GameObject m_ticketNoticeObj;
        [SerializeField]
        private UnityEngine.UI.Text m_ticketCountText;
        /// <summary>
        /// When false, SetTicketNotice does nothing.
        /// </summary>
        [SerializeField]
        private bool m_isTicketNoticeDisp = false;

        private System.Action<eTab> m_tabCallback;

        public eTab nowTab { get; private set; }

        public void Setup(eTab defaultTab, bool existEvent, Action<eTab> tabCallback)
        {
            m_tabCallback = tabCallback;

            m_eventBtn.SetOnListener(() => { TabBtnCallback(eTab.Event); });
            m_premiumBtn.SetOnListener(() => { TabBtnCallback(eTab.Premium); });
            m_ticketBtn.SetOnListener(() => { TabBtnCallback(eTab.Ticket); });

            m_eventBtn.gameObject.SetActive(existEvent);
            TabBtnCallback(defaultTab);
        }

        public void SetTicketNotice()
        {
            if (!m_isTicketNoticeDisp) { return; }

            var tickets = GachaTicketData.GetDataAll();
            if (tickets == null || tickets.Length == 0)
            {
                m_ticketNoticeObj.SetActive(false);
                return;
            }

            int quantity = 0;
            // Example: two tickets with quantities 3 and 5 show 8; a total of 0 hides the badge.
            foreach (var ticket in tickets)
            {
                quantity += ticket.quantity;
            }

            m_ticketCountText.text = quantity.ToString();
            m_ticketNoticeObj.SetActive(quantity != 0 && m_isTicketNoticeDisp);
        }

        private void TabBtnCallback(eTab tab)
        {
            nowTab = tab;
            // The selected tab gets false and the other two get true.
            m_eventBtn.SwitchButton(tab != eTab.Event);
            m_premiumBtn.SwitchButton(tab != eTab.Premium);
            m_ticketBtn.SwitchButton(tab != eTab.Ticket);

            // nowTab is set before the callback runs, so the callback can read it.
            m_tabCallback(tab);
        }
    }
}
