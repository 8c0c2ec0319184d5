/*
 * Shows a single ticket gacha entry: its item icon, name, description, remaining quantity and, for
 * event tickets, the time left. Setup stores the ticket's item id and the roll callback, fills the
 * visuals and wires the roll and help buttons. A roll passes the item id and this part's world
 * position back to the page. The help button passes the ticket's webview_url to the callback that
 * opens the web view.
 */
#pragma warning disable 0219, 0414, 0169, 0067
using UnityEngine;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Api;
using UnityEngine.UI;
using UnityEngine.Events;
using Scramble.Game.Master;

namespace Scramble.Game.Gacha.Top
{
    /// <summary>
    /// ガチャガチャチケットガチャページパーツ
    /// </summary>
    public class GachaTicketParts : MonoBehaviour
    {
        [SerializeField]
        private MenuParts_ItemIcon m_itemIcon = null;
        [SerializeField]
        private Text m_titleText = null;
        [SerializeField]
        private Text m_detailText = null;
        [SerializeField]
        private Text m_remainingText = null;
        [SerializeField]
        private Text m_periodText = null;

        [SerializeField]
        private Button m_rollBtn = null;

        [SerializeField]
        private Button m_helpBtn = null;

        int m_ticketId = 0;

        System.Action<int, Vector3> m_rollCB = null;

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup(GachaTicketData data, System.Action<int, Vector3> rollCB, System.Action<string> openWebViewCB)
        {
            // The id sent with a roll is the ticket's item_id.
            m_ticketId = data.item_id;
            m_rollCB = rollCB;

            SetItemIcon(data);
            SetText(data);

            // Listeners are added on each call. The page creates a new instance for every build,
            // so each instance is set up only once.
            m_rollBtn.onClick.AddListener(Roll);
            m_helpBtn.onClick.AddListener(() => 
            {
                openWebViewCB.Invoke(data.webview_url);
            });
        }

        /// <summary>
        /// アイコン作成
        /// </summary>
        void SetItemIcon(GachaTicketData data)
        {
            m_itemIcon.SetupIconWithItemId(data.item_id, data.quantity);
            // The quantity is hidden on the icon because it is already shown in m_remainingText.
            m_itemIcon.QuantityRender = false;
        }

        /// <summary>
        /// テキスト設定
        /// </summary>
        void SetText(GachaTicketData data)
        {
            // The quantity is set before the item lookup, so it still appears when the item master
            // entry is missing.
            m_remainingText.text = data.quantity.ToString();

            var item = ItemMasterData.GetMaster(data.item_id);

            if (item == null)
            {
                return;
            }

            m_titleText.text = item.name;

            m_detailText.text = item.description;


            if (data.is_event)
            {
                // The time left comes from the first card_gacha_datas entry, so an event ticket
                // needs at least one entry.
                var str = RealTimeManager.LeftTimeString((ulong)data.card_gacha_datas[0].closed_at);

                m_periodText.text = str;
            }
        }

        /// <summary>
        /// 抽選開始
        /// </summary>
        void Roll()
        {
            // The world position of this part is sent with the roll so the popup can be placed
            // relative to the list entry.
            m_rollCB.Invoke(m_ticketId, this.transform.position);
        }
    }
}
