/*
 * Builds and tears down the event main page. Setup saves the header mode, fills banners, dates,
 * help text and the point reward block, sets the mission and exchange buttons, and creates one
 * titled banner group per content type. The back button and the footer both route to Close, which
 * restores the header mode, destroys the page and any open exchange view, and runs the caller's
 * callback. Banner clicks close the page first and then change scene with arguments chosen by
 * content type, while the help, detail and mission buttons open a web view or the mission dialog
 * on top of it.
 */
using Norberex.BaseSystem.Scene;
using Scramble.Game.Common;
using Scramble.Game.ItemTrade;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;

namespace Scramble.Game.Event
{
    public class Menu_EventMainPage : MonoBehaviour
    {
        [SerializeField]
        private ScrambleImage m_headerBannerImage;

        [SerializeField]
        private ScrambleImage m_backgroundImage;

        [SerializeField]
        private GameObject m_appealObj;

        [SerializeField]
        private ScrambleImage m_appealImage;

        [SerializeField]
        private GameObject m_openingTimeObj;

        [SerializeField]
        private Text m_openingTimeText;

        [SerializeField]
        private GameObject m_titleObj;

        /// <summary>
        /// Format for the title text: {0} takes the event name, wrapped in quotes.
        /// </summary>
        [SerializeField]
        private string m_titleStr = "\"{0}\"とは";

        [SerializeField]
        private Text m_titleText;

        [SerializeField]
        private MenuParts_ButtonSwitch m_helpButton;

        [SerializeField]
        private GameObject m_helpObj;

        [SerializeField]
        private Text m_helpText;

        [SerializeField]
        private GameObject m_rewardObj;

        [SerializeField]
        private EventMainPageReward m_reward;

        [SerializeField]
        private GameObject m_buttonGroupObj;

        [SerializeField]
        private MenuParts_ButtonSwitch m_missionButton;

        [SerializeField]
        private MenuParts_ButtonSwitch m_itemTradeButton;

        [SerializeField]
        private ItemTradeViewController m_menuItemTrade;

        [SerializeField]
        private Transform m_listAnchor;

        [SerializeField]
        private string m_listTitlePrefabName;

        [SerializeField]
        private string m_listPrefabName;


        [SerializeField]
        private Button m_backButton;

        [SerializeField]
        private ScrollRect m_scrollRect;

        /// <summary>
        /// Header mode seen on entry, put back by Close.
        /// </summary>
        private bool m_plusHeaderMode;

        /// <summary>
        /// Exchange view created by the trade button; Close destroys it if it still exists.
        /// </summary>
        private GameObject m_itemTradePrefab;

        private Action m_closeCallback;

        public void Setup(EventPageData data, Action closeCallback)
        {
            this.m_closeCallback = closeCallback;

            // ヘッダーはOFFにしておく
            this.m_plusHeaderMode = Menu_Header.Instance.PlusHeaderMode;
            // The header stays active but leaves plus mode; the mode read just before is what
            // Close restores.
            Menu_Header.Instance.SetActive(true,false);

            var path = "singleassets/" + data.banner_image_path;
            Sprite horderImage = AssetManager.Instance.GetAsset(path, typeof(Sprite)) as Sprite;
            this.m_headerBannerImage.SetSprite(horderImage);

            path = "singleassets/" + data.background_image_path;
            Sprite bgImage = AssetManager.Instance.GetAsset(path, typeof(Sprite)) as Sprite;
            this.m_backgroundImage.SetSprite(bgImage);

            this.m_appealObj.SetActive(data.appeal_image_path != string.Empty);
            if (data.appeal_image_path != null)
            {
                path = "singleassets/" + data.appeal_image_path;
                Sprite appealImage = AssetManager.Instance.GetAsset(path, typeof(Sprite)) as Sprite;
                this.m_appealImage.SetSprite(appealImage);
            }

            this.m_openingTimeObj.SetActive(data.is_time_disp);
            if (data.is_time_disp)
            {
                // Both dates are shown as year.month.day, joined by a wave dash.
                string startDate = new UnixTime(data.started_at).Date.ToString("yyyy.MM.dd");
                string finishDate = new UnixTime(data.finished_at).Date.ToString("yyyy.MM.dd");
                this.m_openingTimeText.text = startDate + "～" + finishDate;
            }
            this.m_openingTimeObj.SetActive(data.started_at != 0 && data.finished_at != 0);

            this.m_titleObj.SetActive(data.webview_url != string.Empty);
            // The title text is set even when the title object is hidden.
            this.m_titleText.text = string.Format(this.m_titleStr, data.name);

            // The help button opens the event's web view URL on top of this page.
            this.m_helpButton.SetOnListener(() => this.StartCoroutine(this.OpenWebView(data.webview_url)));
            this.m_helpText.text = data.description_multiline;

            // The reward block is always set up, then hidden when the event has no point item.
            this.m_reward.Setup(data);
            this.m_reward.gameObject.SetActive(data.event_point_item_id != 0);

            this.SetButton(data);

            this.GenerateBannerList(data.event_page_contents);

            this.m_backButton.onClick.AddListener(() =>
            {
                this.Close();
            });

            // Back and footer clicks both close the page, and any footer button does so whatever
            // it was.
            Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) => 
            {
                this.Close();
            });
        }

        /// <summary>
        /// 開催コンテンツ一覧を生成
        /// </summary>
        /// <param name="contentDatas"></param>
        private void GenerateBannerList(EventPageData.ContentData[] contentDatas)
        {
            // Null or empty contents create no headings or banners.
            if (contentDatas == null || contentDatas.Length == 0)
            {
                return;
            }

            // 見出し毎のリストを生成
            var contentTypes = Enum.GetValues(typeof(EventPageData.eContentType)) as int[];

            // Groups follow the order Enum.GetValues gives, and types with no contents get no
            // heading.
            foreach (int contentType in contentTypes)
            {
                var datas = contentDatas
                    .Where(item => item.event_page_type == contentType)
                    .ToArray();

                if (datas == null || datas.Length == 0)
                {
                    continue;
                }
                
                // 見出しを生成
                var titleObj = UnityEngine.Object.Instantiate(Resources.Load(this.m_listTitlePrefabName)) as GameObject;
                var titleParts = titleObj.GetComponent<EventMainPageBannerTitle>();
                titleParts.Setup((EventPageData.eContentType)contentType);
                // The heading's detail link and its visibility come from the first content of the
                // group, taken before the group is sorted.
                titleParts.detailButtonCallback = () => this.StartCoroutine(this.OpenWebView(datas[0].webview_url));
                titleParts.isActiveDetailButton = datas[0].webview_url != string.Empty;

                UGUIUtil.BindTransform(this.m_listAnchor, titleObj.transform);

                // サーバより来場合もあるので、並び替え
                datas = datas
                    .OrderBy(item => item.started_at)
                    .ToArray();

                // リストを生成
                foreach (var data in datas)
                {
                    // After sorting by start time, banners are added below the heading in that
                    // order, and each click goes to OnClickBanner.
                    var obj = UnityEngine.Object.Instantiate(Resources.Load(this.m_listPrefabName)) as GameObject;
                    var parts = obj.GetComponent<EventMainPageBanner>();
                    parts.Setup(data, this.OnClickBanner);
                    UGUIUtil.BindTransform(this.m_listAnchor, obj.transform);
                }
            }
        }

        private void SetButton(EventPageData data)
        {
            // The group is shown when either button applies; each button is then shown by its own
            // condition.
            this.m_buttonGroupObj.SetActive(data.event_trophy_ids.Length != 0 || data.shop_point_exchange_id != 0);

            // ミッションオープン
            this.m_missionButton.gameObject.SetActive(data.event_trophy_ids.Length != 0);
            this.m_missionButton.SetOnListener(() => this.OnClickMissionButton(data.trophy_header_image_path));

            this.m_itemTradeButton.gameObject.SetActive(data.shop_point_exchange_id != 0);
            this.m_itemTradeButton.SetOnListener(() => this.StartCoroutine(this.OnClickItemTradeButton()));

            if (data.event_trophy_ids.Length != 0)
            {
                // 取得出来るミッションが存在するか？
                var missionDatas = TrophyUserData.GetWithCategory(TrophyMasterData.eCategoryType.Special);
                // The mission button is enabled only while the user has at least one unfinished
                // Special-category trophy, whichever event it belongs to.
                if (missionDatas != null && missionDatas.Length != 0)
                {
                    missionDatas = missionDatas.Where(item => !item.is_finished).ToArray();
                }

                bool isEnableMissionButton = missionDatas != null && missionDatas.Length != 0;

                this.m_missionButton.SwitchButton(isEnableMissionButton);
            }

            if (data.shop_point_exchange_id != 0)
            {
                //交換ショップデータがあるかチェック・・・・
                var exchangeDatas = ShopExchangeData.GetDataAll();
                // The exchange button is enabled only when the loaded exchange data holds an entry
                // with the event's exchange id.
                if (exchangeDatas != null && exchangeDatas.Length != 0)
                {
                    exchangeDatas = exchangeDatas.Where(item => item.id == data.shop_point_exchange_id).ToArray();
                }

                bool isEnableExchangeButton = exchangeDatas != null && exchangeDatas.Length != 0;

                this.m_itemTradeButton.SwitchButton(isEnableExchangeButton);
            }
        }

        private void OnClickMissionButton(string missionBannerImagePath)
        {
            ScrambleDialogUtil.ShowDialog_EventMission(missionBannerImagePath);
        }

        private IEnumerator OnClickItemTradeButton()
        {
            // The trade view gets every loaded exchange entry, not only the event's, and with none
            // nothing opens.
            var exchangeDatas = ShopExchangeData.GetDataAll();
            if (exchangeDatas == null || exchangeDatas.Length == 0)
            {
                yield break;
            }

            // It is instantiated with no parent; the first callback destroys it and the second
            // shows this page again.
            var obj = Instantiate(this.m_menuItemTrade, null, false);
            this.m_itemTradePrefab = obj.gameObject;
            yield return obj.Setup(exchangeDatas, () =>
            {
                Destroy(this.m_itemTradePrefab);
                this.m_itemTradePrefab = null;
            }, eTabType.Event, () => 
            {
                this.gameObject.SetActive(true);
            });
            // The page is hidden only after the trade view's setup has finished.
            this.gameObject.SetActive(false);
        }

        public void Close()
        {
            this.m_backButton.onClick.AddListener(() =>
            {
            });

            Menu_Footer.Instance.SetClickCallback((Menu_Footer.eButton btn) =>
            {
            });

            Menu_Header.Instance.SetActive(true, this.m_plusHeaderMode);

            // Destroy takes effect at the end of the frame, so the rest of this method still runs.
            Destroy(this.gameObject);

            if (this.m_itemTradePrefab != null)
            {
                Destroy(this.m_itemTradePrefab);
            }

            // EventPageManager's callback clears its reference here, so a later call to the
            // manager's Close does nothing.
            if (this.m_closeCallback != null)
            {
                this.m_closeCallback();
            }
        }

        private void OnClickBanner(int masterId, EventPageData.eContentType contentType)
        {
            // The page is closed before the scene change; the switch only picks the target scene
            // and its arguments.
            this.Close();

            var dic = new System.Collections.Generic.Dictionary<string, object>();
            string targetScene = string.Empty;
            switch (contentType)
            {
                // Example: an event quest banner with master id 7 goes to World/Top with
                // shortCutTarget set to eventQuest and selectEventQuestClusterNo set to 7. Battle
                // and coliseum banners go to Battle/Tournament with no arguments.
                case EventPageData.eContentType.EventQuest:
                    targetScene = "World/Top";
                    dic.Add("shortCutTarget", "eventQuest");
                    dic.Add("selectEventQuestClusterNo", masterId);
                    break;
                case EventPageData.eContentType.EventBattle:
                    targetScene = "Battle/Tournament";
                    break;
                case EventPageData.eContentType.Coliseum:
                    targetScene = "Battle/Tournament";
                    break;
                case EventPageData.eContentType.GuildEvent:
                    targetScene = "Guild";
                    dic.Add(SceneRoot_Guild.SceneArgKey_ActiveTabIndex, SceneRoot_Guild.TabState.Event);
                    break;
                case EventPageData.eContentType.EventGacha:
                    targetScene = "Gacha";
                    dic.Add("openGachaId", masterId);
                    break;
            }

            // A content type without a case leaves the target scene empty.
            SceneChanger.Instance.Change(targetScene, dic);

        }

        private IEnumerator OpenWebView(string url)
        {
            var webView = WebViewWindow.Instance;
            webView.Setup();
            yield return webView.VisibleWindow(WebViewWindow.eUrlId.Max, url, null);
            // The coroutine finishes only after the window reports it is closed.
            yield return new WaitUntil(() => webView.m_isOpenWindow == false);
        }
    }
}
