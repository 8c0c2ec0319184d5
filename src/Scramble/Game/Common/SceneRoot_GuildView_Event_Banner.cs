/*
 * Shows a flickable banner carousel that also advances on its own. Init runs once: it collects the
 * pooled BannerData whose display_id matches m_displayType, wraps each one as a page for the
 * FingerChasePageArea, and creates one indicator switch per page. When a scroll settles,
 * OnFitObject highlights the matching switch and resets the auto-advance timer. Update moves one
 * page forward every BANNER_CHANGE_TIME seconds unless ScrollRock is set, and the prev and next
 * buttons move pages directly.
 */
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Scramble.Game.Common
{
    public class SceneRoot_GuildView_Event_Banner : MonoBehaviour
    {
        /// <summary>
        /// Seconds between automatic page advances.
        /// </summary>
        private const float BANNER_CHANGE_TIME = 5.0f;
        public class ClickEvent : UnityEvent<int> { }

        // Inspector表示用変数

        [SerializeField]
        private float m_bannerClickButtonMargin = 0.5f;

        /// <summary>長押しで表示するまでの0.5秒.</summary>
        [SerializeField]
        private float m_bannerLongPushBtnTimeSec = 0.5f;

        /// <summary>表示するバナーの種類.</summary>
        [SerializeField]
        private BannerData.eDiplayId m_displayType;

        /// <summary>インスペクタ表示用スクロール前ボタン</summary>
        [SerializeField]
        private ButtonFlashEffectMove m_prevButton;

        /// <summary>インスペクタ表示用スクロール次ボタン</summary>
        [SerializeField]
        private ButtonFlashEffectMove m_NextButton;

        /// <summary>バナー切り替え用表示プレハブ設置対象</summary>
        private List<MenuParts_BannerSwitch> m_switchList = new List<MenuParts_BannerSwitch>();

        /// <summary>インスペクタ表示用バナー切り替え親</summary>
        [SerializeField]
        private Transform m_switchRoot;

        /// <summary>インスペクタ表示用バナー切り替え</summary>
        [SerializeField]
        private GameObject m_switchPrefab;

        /// <summary>フリックできるエリア</summary>
        [SerializeField]
        private FingerChasePageArea m_fingerChaseArea;

        /// <summary>取得したバナーデータ</summary>
        private List<BannerData> m_bannerDataList;

        /// <summary>ページに表示するバナーデータ</summary>
        private List<MenuParts_Banner.PageData> m_bannerList;


        //　------------------------


        /// <summary>イニシャライザ済みフラグ.</summary>
        private bool m_isInit = false;

        /// <summary>バナーを変化して時間</summary>
        private float m_bannerChangeTime = 0;

        /// <summary>スクロールしないようにする</summary>
        private bool m_disableScroll = false;
        //-------------------------
        public bool IsActive { set { this.gameObject.SetActive(value); } }

        /// <summary>
        /// スクロールを制御する.
        /// </summary>
        public bool ScrollRock
        {
            get { return m_disableScroll; }
            set
            {
                // Locking zeroes the area's current force so a flick in progress stops, then
                // disables scrolling. Update also checks this flag, so the lock pauses
                // auto-advance too.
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
        /// イニシャライザ
        /// </summary>
        /// <param name="sameSceneCallback">ページが他のシーンに遷移した時に呼ばれるコールバック</param>
        public IEnumerator Init(Action<Dictionary<string, object>> sameSceneCallback)
        {
            // Later calls end at once, so banners are set up once per instance.
            if (m_isInit) yield break;
            m_isInit = true;

            // Has to finish before pages are built, because it fills m_bannerDataList.
            yield return LoadBannerApi();

            m_bannerList = new List<MenuParts_Banner.PageData>();

            // 読み込み朝のバナーデータを元に作成
            List<FingerChasePage.PageDataBase> pageDataList = new List<FingerChasePage.PageDataBase>();
            // Each banner becomes one page with the shared click margin, long-press time and scene
            // callback. The same page object is stored in both lists.
            foreach (var bannerData in m_bannerDataList)
            {
                var pageData = new MenuParts_Banner.PageData();

                pageData.bannerData = bannerData;
                pageData.clickMargin = m_bannerClickButtonMargin;
                pageData.longPushBtnTimeSec = m_bannerLongPushBtnTimeSec;
                pageData.sameSceneCallback = sameSceneCallback;
                m_bannerList.Add(pageData);

                pageDataList.Add(pageData);
            }

            m_fingerChaseArea.SetupList(pageDataList, this.m_fingerChaseArea.transform);
            // OnFitObject receives the settled page, and its dataIdx drives the indicator.
            m_fingerChaseArea.SetOnChaseFitObjectCallback(OnFitObject);

            // バナー切り替え用表示を作成し初期化
            InitBannerSwitch();
        }

        // WWW通信は最中に他の操作があると失敗する可能性があるために一つの処理が終わるまで待つようにする
        static private bool m_isApiLoading = false;

        /// <summary>
        /// バナーAPIの読み込み
        /// </summary>
        /// <returns>The banner API.</returns>
        private IEnumerator LoadBannerApi()
        {
            // The flag is static, so loads in all banner instances run one at a time: each waits
            // until no other load holds the flag.
            yield return new WaitUntil(() => { return !m_isApiLoading; });
            m_isApiLoading = true;

            var sPool = ServerDataPool.Instance;
            var list = sPool.GetList(ServerDataPool.eDataType.BannerData);

            // Only banners whose display_id equals this instance's display type are kept.
            var searchArray = list.SearchAll("display_id", m_displayType);

            m_bannerDataList = new List<BannerData>();
            foreach (var data in searchArray)
            {
                m_bannerDataList.Add(data as BannerData);
            }

            m_isApiLoading = false;
        }

        /// <summary>
        /// スクロールして止まった時に呼ばれる処理
        /// </summary>
        /// <param name="obj">FingerChasePage.TopPageInformation.</param>
        private void OnFitObject(FingerChasePage obj)
        {
            this.SetBannerSwitch(obj.Data.dataIdx);
            m_bannerChangeTime = 0;
        }

        /// <summary>
        /// バナー切り替えを初期化する
        /// </summary>
        private void InitBannerSwitch()
        {
            // The template is hidden so that it is not itself shown as an indicator.
            m_switchPrefab.SetActive(false);

            foreach (var oldSwitch in m_switchList)
            {
                oldSwitch.Hidden(); 
            }

            // Switches already in the list are reused after being hidden, and new ones are
            // instantiated only for indices past the current count.
            for (int i=0; i < m_bannerList.Count; i++)
            {
                if (m_switchList.Count <= i)
                {
                    var go = GameObject.Instantiate<GameObject>(m_switchPrefab);
                    UGUIUtil.BindTransform(m_switchRoot, go.transform);
                    m_switchList.Add(go.GetComponent<MenuParts_BannerSwitch>());
                }
            }

            // 最初は0に設定
            this.SetBannerSwitch(0);
        }

        /// <summary>
        /// 表示中のバナーページ番号で、バナー切り替え表示を切り替え
        /// </summary>
        /// <param name="bannerIdx">Banner index.</param>
        public void SetBannerSwitch(int bannerIdx)
        {
            // Exactly one switch is on when the index is in range; an out-of-range index turns all
            // of them off.
            for (int i = 0; i < m_switchList.Count; i++)
            {
                bool isOn = bannerIdx == i;
                m_switchList[i].SetSwitch(isOn);
            }
        }

        private void Awake()
        {
            // 押された際のイベント設定
            this.m_NextButton.onClick.AddListener(() => m_fingerChaseArea.MovePage(false));
            // false moves forward and true moves back, matching the next and prev buttons.
            this.m_prevButton.onClick.AddListener(() => m_fingerChaseArea.MovePage(true));
        }

        private void Update()
        {
            // スクロールを制御している場合のみ
            if (this.ScrollRock) return;

            // 一定時間ごとにスクロールをする
            m_bannerChangeTime += Time.deltaTime;
            // deltaTime accumulates until it passes 5 seconds, then the carousel moves forward and
            // the count restarts. A manual flick also resets the count through OnFitObject.
            if (BANNER_CHANGE_TIME < m_bannerChangeTime)
            {
                // スクロール時間が５秒を超えている場合スクロール
                m_fingerChaseArea.MovePage(false);
                m_bannerChangeTime = 0;
            }
        }
    }
}
