/*
 * Shows a paged banner carousel for one display id. Init runs once as a coroutine. It loads
 * matching banners through LoadBannerApi and deactivates the whole object when none match.
 * Otherwise it builds one page per banner for the FingerChasePageArea, creates indicator switches
 * and shows the prev/next buttons only for two or more banners. Update advances a page every few
 * seconds unless scrolling is locked. OnFitObject moves the indicator and restarts that timer
 * whenever a page settles.
 */
using Norberex.BaseSystem.Scene;

using Scramble.Game.Master;

using Scramble.Lib.Util;
using System.Collections;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scramble.Game.Common
{
    public class BannerSpace : MonoBehaviour
    {
        /// <summary>
        /// Seconds between automatic page turns. The comparison in Update is strict, so the turn
        /// happens on the first frame after more than this much time has accumulated.
        /// </summary>
        private const float BANNER_CHANGE_TIME = 5.0f;

        public class ClickEvent : UnityEvent<int>
        {
        }

        [SerializeField]
        private Scramble.Game.Master.BannerData.eDiplayId m_displayType;

        [SerializeField]
        private Button m_prevButton;

        [SerializeField]
        private Button m_NextButton;

        [SerializeField]
        private Transform m_switchRoot;

        [SerializeField]
        private GameObject m_switchPrefab;

        [SerializeField]
        private FingerChasePageArea m_fingerChaseArea;

        [SerializeField]
        private float m_bannerClickButtonMargin = 0.5f;

        [SerializeField]
        private float m_bannerLongPushBtnTimeSec = 0.5f;

        private List<MenuParts_BannerSwitch> m_switchList = new List<MenuParts_BannerSwitch>();
        private DisplayRecommendType m_displayRecommendType;
        private List<BannerData> m_bannerDataList;
        private List<MenuParts_Banner.PageData> m_bannerList;
        private bool m_isInit;
        private float m_bannerChangeTime;
        private bool m_disableScroll;
        public enum DisplayRecommendType
        {
            All,

            OnlyRecommend,

            OnlyNotRecommend,
        }

        public bool IsActive
        {
            set { gameObject.SetActive(value); }
        }

        /// <summary>
        /// Setting this true zeroes the area's force and disables scrolling, but only if scrolling
        /// was on. Setting it false re-enables scrolling only if it was off. While it is true,
        /// Update also pauses the auto-turn timer, which keeps its current value.
        /// </summary>
        public bool ScrollRock
        {
            get { return m_disableScroll; }
            set {
                m_disableScroll = value;
                if (m_disableScroll)
                {
                    if (m_fingerChaseArea.GetEnableScroll())
                    {
                        m_fingerChaseArea.NowForce = Vector3.zero;
                        m_fingerChaseArea.SetEnableScroll(false);
                    }
                }
                else
                {
                    if (!m_fingerChaseArea.GetEnableScroll())
                    {
                        m_fingerChaseArea.SetEnableScroll(true);
                    }
                }
            }
        }

        /// <summary>
        /// m_isInit is set before the first yield, so a second call, even while loading, returns at
        /// once, and Init never runs twice on one instance. When no banner matches, m_bannerList
        /// stays null.
        /// </summary>
        public IEnumerator Init(System.Action<Dictionary<string, object>> sameSceneCallback, DisplayRecommendType recommendType = DisplayRecommendType.All)
        {
            if (m_isInit)
            {
                yield break;
            }

            m_isInit = true;
            m_displayRecommendType = recommendType;

            //  バナー表示登録地点は一致するが、どっちからくるかわからないのでWaitかける
            yield return LoadBannerApi();
            if (0 >= m_bannerDataList.Count)
            {
                IsActive = false;
                yield break;
            }

            // ページリストの作成
            m_bannerList = new List<MenuParts_Banner.PageData>();
            // This list holds the same page objects as m_bannerList, typed as the base class that
            // SetupList takes.
            var pageDataList = new List<FingerChasePage.PageDataBase>();
            foreach (BannerData bannerData in m_bannerDataList)
            {
                var pageData = new MenuParts_Banner.PageData();
                pageData.bannerData = bannerData;
                pageData.clickMargin = m_bannerClickButtonMargin;
                pageData.longPushBtnTimeSec = m_bannerLongPushBtnTimeSec;
                pageData.sameSceneCallback = sameSceneCallback;
                // Every page is flagged as recommended only in OnlyRecommend mode. All and
                // OnlyNotRecommend both leave the flag false.
                pageData.isRecommend = (m_displayRecommendType == DisplayRecommendType.OnlyRecommend);
                m_bannerList.Add(pageData);
                pageDataList.Add(pageData);
            }
            m_fingerChaseArea.SetupList(pageDataList, m_fingerChaseArea.transform);
            m_fingerChaseArea.SetOnChaseFitObjectCallback(OnFitObject);

            // バナーのスイッチを作る
            InitBannerSwitch();

            // バナーの数が 2以上の時以外は ボタンを消す
            SetBannerButtonActive(m_bannerList.Count > 1);
        }
        /// <summary>
        /// This flag is shared by every BannerSpace. LoadBannerApi waits until it is false before
        /// setting it, so instances read the data pool one at a time.
        /// </summary>
        private static bool m_isApiLoading = false;
        /// <summary>
        /// 他から同時に呼ばれる可能性があるので、読み込み中は待ってからバナーリストを取得する
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadBannerApi()
        {
            //  他からきている可能性を踏まえWaitをかける
            yield return new WaitUntil(() => !m_isApiLoading);
            m_isApiLoading = true;

            var sPool = Scramble.Lib.Api.ServerDataPool.Instance;
            var list = sPool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.BannerData);
            list.Sort(Lib.Api.ServerDataPool.eSortType.AscendingOrder, "priority"); // Display順ソート
            // Only entries whose display_id equals this component's m_displayType are kept, in the
            // priority order from the sort.
            var searchArray = list.SearchAll("display_id", m_displayType);
            m_bannerDataList = new List<BannerData>();
            foreach (var data in searchArray)
            {
                var bannerData = data as BannerData;

                // 「おすすめ」つきのみの表示で、「おすすめ」つきではないのでスキップ
                if (m_displayRecommendType == DisplayRecommendType.OnlyRecommend && !bannerData.is_recommend)
                {
                    continue;
                }

                // 「おすすめ」つきではないもののみの表示で、「おすすめ」つきなのでスキップ
                if (m_displayRecommendType == DisplayRecommendType.OnlyNotRecommend && bannerData.is_recommend)
                {
                    continue;
                }

                m_bannerDataList.Add(data as BannerData);
            }
            m_isApiLoading = false;
        }

        /// <summary>
        /// ページをめくり終わった時の処理
        /// </summary>
        /// <param name="obj"></param>
        private void OnFitObject(FingerChasePage obj)
        {
            // Lights the switch matching the settled page's dataIdx and resets the timer, so a
            // manual swipe postpones the next automatic turn by a full interval.
            SetBannerSwitch(obj.Data.dataIdx);
            m_bannerChangeTime = 0;
        }

        /// <summary>
        /// バナースイッチの初期化
        /// </summary>
        private void InitBannerSwitch()
        {

            // Deactivating the template means instantiated copies start inactive too. Existing
            // switches are hidden, and new ones are created only for indices past the current
            // count; for example, three banners with an empty list create three switches.
            m_switchPrefab.SetActive(false);
            // 初期化
            foreach (var oldSwitch in m_switchList)
            {
                oldSwitch.Hidden();
            }


            // 作成
            for (int i = 0; i < m_bannerList.Count; i++)
            {
                if (m_switchList.Count <= i)
                {
                    var switchObj = GameObject.Instantiate(m_switchPrefab);
                    UGUIUtil.BindTransform(m_switchRoot, switchObj.transform);
                    m_switchList.Add(switchObj.GetComponent<MenuParts_BannerSwitch>());
                }
            }

            // 最初の選択
            SetBannerSwitch(0);
        }

        /// <summary>
        /// バナースイッチをセットする
        /// </summary>
        /// <param name="bannerIdx"></param>
        public void SetBannerSwitch(int bannerIdx)
        {
            // Only the switch whose index equals bannerIdx is turned on, so an out-of-range index
            // turns all of them off.
            for (int i = 0; i < m_switchList.Count; i++)
            {
                bool isActive = bannerIdx == i;
                m_switchList[i].SetSwitch(isActive);
            }
        }

        /// <summary>
        /// 画面左右のボタンの表示の有無を切り替え
        /// </summary>
        /// <param name="isActive"></param>
        public void SetBannerButtonActive(bool isActive)
        {
            m_NextButton.gameObject.SetActive(isActive);
            m_prevButton.gameObject.SetActive(isActive);
        }

        void Awake()
        {
            // Next calls MovePage(false), the same call Update uses, so automatic turns go the
            // same way as the next button. Prev passes true.
            m_NextButton.onClick.AddListener(
                () =>
                {
                    m_fingerChaseArea.MovePage(false);
                }
            );

            m_prevButton.onClick.AddListener(
                () =>
                {
                    m_fingerChaseArea.MovePage(true);
                }
            );
        }

        /// <summary>
        /// 時間自動切換え
        /// </summary>
        void Update()
        {
            if (ScrollRock)
            {
                return;
            }
            // Example: at 60 frames per second deltaTime is about 0.0167, so the sum passes 5.0
            // after about 300 frames. The page then turns and the count restarts from 0.
            m_bannerChangeTime += Time.deltaTime;
            if (BANNER_CHANGE_TIME < m_bannerChangeTime)
            {
                m_fingerChaseArea.MovePage(false);
                m_bannerChangeTime = 0;
            }
        }
    }
}
