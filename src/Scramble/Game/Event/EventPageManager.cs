/*
 * Scene-level singleton that opens the event main page. Setup starts a coroutine that, for a
 * non-zero event id, fetches event page, user trophy and exchange shop data in turn behind the
 * connecting indicator. It then builds the page prefab from Resources under this transform. The
 * created page is remembered so Close can shut it, and the page's close callback clears that
 * reference.
 */
using Scramble.Game.Master;
using System.Collections;
using UnityEngine;

namespace Scramble.Game.Event
{
    public class EventPageManager : MonoBehaviour
    {
        [SerializeField]
        private string m_mainPagePrefabName;

        private GameObject m_mainPagePrefab;

        private static EventPageManager m_instance;

        public static EventPageManager Instance { get { return m_instance; } }

        void Awake()
        {
            // A second instance reports the error and leaves the first one registered.
            if (m_instance != null)
            {
                SingletonError.MultipleError(this, true);
                return;
            }

            m_instance = this;
        }

        void OnDestroy()
        {
            // Only the registered instance clears the static slot, so destroying a rejected
            // duplicate leaves it intact.
            if (m_instance == this)
            {
                m_instance = null;
            }
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        /// <param name="eventId"></param>
        public void Setup(int eventId)
        {
            this.StartCoroutine(this.OpenFlow(eventId));
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        /// <param name="eventId"></param>
        private IEnumerator OpenFlow(int eventId)
        {     
            // サーバから最新データを取得
            if (eventId != 0)
            {
                // 通信開始            
                Menu_NowLoading.Instance.Setup_Connecting();

                yield return Apis.Api_EventPageData(eventId);
				yield return Apis.Api_UserTrophyData();
                yield return Apis.Api_GetExchangeShop();

                Menu_NowLoading.Instance.Deactive_Connecting(false);
            }

            // Event id 0 skips the requests and uses whatever event page data is already held;
            // with none, no page is created.
            var eventData = EventPageData.GetData();
            if (eventData == null)
            {
                yield break;
            }

            // イベントMainPage生成
            var obj = Instantiate(Resources.Load(this.m_mainPagePrefabName)) as GameObject;
            var parts = obj.GetComponent<Menu_EventMainPage>();
            parts.Setup(eventData, () =>
            {
                this.m_mainPagePrefab = null;
            });

            this.m_mainPagePrefab = obj;
            var tr = obj.transform;
            tr.SetParent(this.transform);
            tr.localPosition = Vector3.zero;
            tr.localScale = Vector3.one;
            tr.localRotation = Quaternion.identity;

            var rect = obj.GetComponent<RectTransform>();
            // Zero offsets put the page's edges exactly on its anchors.
            rect.offsetMin = new Vector2(0, 0);
            rect.offsetMax = new Vector2(0, 0);
        }

        public void Close()
        {
            if (this.m_mainPagePrefab != null)
            {
                var parts = this.m_mainPagePrefab.GetComponent<Menu_EventMainPage>();
                parts.Close();
                this.m_mainPagePrefab = null;
            }
        }
    }
}
