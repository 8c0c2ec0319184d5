/*
 * Builds the scrolling list of ticket gachas. Each call to Setup stores the roll callback,
 * destroys the items from the previous build, and creates one item per GachaTicketData entry,
 * using the event prefab for event tickets. An empty or null ticket list shows the "none" object
 * and builds nothing. Each item reports rolls through GachaRoll, which forwards them to the stored
 * callback, and help clicks through OpenWebView.
 */
#pragma warning disable 0219, 0414, 0169, 0067
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using Scramble.Lib.Util;
using Scramble.Game.Master;

namespace Scramble.Game.Gacha.Top
{
    /// <summary>
    /// チケットガチャ用リスト親
    /// </summary>
    public class GachaTicketPage : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_normalTicketPrefab = null;
        [SerializeField]
        private GameObject m_eventTicketPrefab = null;

        [SerializeField]
        private GameObject m_ticketNoneObj = null;
        [SerializeField]
        private UGUIScrollRect m_scroll = null;
        [SerializeField]
        private Transform m_anchor = null;

        /// <summary>
        /// Holds the items created by the last build so the next Setup can destroy them.
        /// </summary>
        List<GameObject> m_objs = null;


        System.Action<int, Vector3> m_onRollCB = null;

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="onRollCB"></param>
        public void Setup(System.Action<int, Vector3> onRollCB)
        {
            m_onRollCB = onRollCB;

            RemoveList();

            GachaTicketData[] tickets = GachaTicketData.GetDataAll();

            // The "none" marker is shown only when there are no tickets. It is hidden again on the
            // next Setup that finds tickets.
            m_ticketNoneObj.SetActive(tickets == null || tickets.Length == 0);

            if (tickets == null || tickets.Length == 0)
            {
                return;
            }

            SetList(tickets);

            // A value of 1.0 scrolls the list back to the top.
            m_scroll.verticalNormalizedPosition = 1.0f;
        }

        /// <summary>
        /// 挿げ直し
        /// </summary>
        void RemoveList()
        {
            if (m_objs != null)
            {
                foreach (var item in m_objs)
                {
                    // DestroyImmediate removes the old items at once, before the new ones are
                    // created in the same frame.
                    DestroyImmediate(item);
                }
            }

            m_objs = new List<GameObject>();
        }

        /// <summary>
        /// リスト作成
        /// </summary>
        /// <param name="tickets"></param>
        void SetList(GachaTicketData[] tickets)
        {
            foreach (var item in tickets)
            {
                var prefab = item.is_event ? m_eventTicketPrefab : m_normalTicketPrefab;

                var obj = Instantiate(prefab);

                var parts = obj.GetComponent<GachaTicketParts>();

                // Every item reports rolls through GachaRoll and help clicks through OpenWebView.
                parts.Setup(item, GachaRoll,
                    (string url) => 
                    {
                        StartCoroutine(OpenWebView(url));
                    }
                    );

                // Each item is placed under m_anchor in the order of the tickets array.
                UGUIUtil.BindTransform(m_anchor, obj.transform);

                m_objs.Add(obj);
            }
        }


        void GachaRoll(int ticketId, Vector3 listPos)
        {
            // Relies on Setup having stored m_onRollCB before any item can be clicked.
            m_onRollCB.Invoke(ticketId, listPos);
        }

        private System.Collections.IEnumerator OpenWebView(string url)
        {
            var window = WebViewWindow.Instance;
            window.Setup();

            // NOTE:どのタブで開いていても良いようにGacha用WebViewを開く
            yield return window.VisibleWindow(WebViewWindow.eUrlId.GachaDetail, url, null);

            // The coroutine finishes only once the web view window reports that it is closed.
            yield return new WaitUntil(() => window.m_isOpenWindow == false);
        }
    }
}
