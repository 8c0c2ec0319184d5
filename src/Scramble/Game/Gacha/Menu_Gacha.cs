/*
 * Runs the gacha screen. Setup splits the gacha master data by priority into event gachas
 * (event_id nonzero) and premium gachas (event_id zero), works out the starting tab from the
 * requested id or a shortcut keyword, and shows that tab's page. The pages and the ticket popup
 * call back into OpenPopup. Confirming in the popup starts StartPerformance, which calls the roll
 * API, rebuilds the page arrays, plays the performance and then opens a result popup whose retry
 * reopens OpenPopup. m_isPerformance blocks BackEvent while a roll is in progress. The static
 * GachaId and GachaDetailId hold the ids of the last roll so other code can read them.
 */
using UnityEngine;
using System.Collections;
using Norberex.BaseSystem.Scene;
using Scramble.Lib.Api;
using System.Linq;
using Scramble.Game.Master;
using Scramble.Game.Gacha.Top;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Game.Gacha.Performance;
using Scramble.Game.Gacha.Popup;

namespace Scramble.Game.Gacha
{
    /// <summary>
    /// ガチャメインクラス
    /// </summary>
    public class Menu_Gacha : MonoBehaviour
    {
        /// <summary>
        /// 抽選方法の種類
        /// </summary>
        public enum eRollType
        {
            Stone = 0,      // ジェム
            Passport,       // 通行証
            Ticket,         // チケット
        }

        [SerializeField]
        GameObject m_gachaTop = null;

        /// <summary>
        /// ガチャガチャタブページ
        /// </summary>
        [SerializeField]
        GachaTab m_tab = null;

        /// <summary>
        /// ガチャPickUpイベントページ
        /// </summary>
        [SerializeField]
        GachaPage m_eventPage = null;

        /// <summary>
        /// ガチャ定番ページ
        /// </summary>
        [SerializeField]
        GachaPage m_premiumPage = null;

        /// <summary>
        /// チケットガチャページ
        /// </summary>
        [SerializeField]
        GachaTicketPage m_ticketPage = null;

        /// <summary>
        /// ガチャポップアップ
        /// </summary>
        [SerializeField]
        GachaPopup m_popup = null;

        /// <summary>
        /// ガチャ演出
        /// </summary>
        [SerializeField]
        GachaPerformance m_performance = null;

        /// <summary>
        /// ガチャ演出遷移時のマスク
        /// </summary>
        [SerializeField]
        GachaMask m_mask = null;

        /// <summary>
        /// 上限突破無し
        /// </summary>
        [SerializeField]
        GameObject m_limitBreak = null;

        /// <summary>
        /// 演出中かどうか
        /// </summary>
        bool m_isPerformance = false;

        /// <summary>
        /// イベントガチャ配列
        /// </summary>
        GachaMasterData[] m_eventDatas = null;

        /// <summary>
        /// 定番ガチャ配列 
        /// </summary>
        GachaMasterData[] m_premiumDatas = null;

        /// <summary>
        /// 開くガチャID
        /// </summary>
        public static int GachaId
        {
            get;
            private set;
        }

        /// <summary>
        /// 開く詳細ガチャID
        /// </summary>
        public static int GachaDetailId
        {
            get;
            private set;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup(int openGachaId, string shortCutTarget)
        {
            var gachaDatas = GachaMasterData.GetDataAll();
            // Without usable master data, where the list is null or empty or its first entry has
            // id 0, no tab or page is set up.
            if (gachaDatas == null || gachaDatas.Length == 0 || gachaDatas[0].id == 0) { return; }


            // OrderBy sorts priority in ascending order and keeps the original order when
            // priorities are equal. For example, priorities 3, 1, 2 are listed as 1, 2, 3.
            m_eventDatas = gachaDatas.OrderBy(item => item.priority).Where(item => item.event_id != 0).ToArray();
            m_premiumDatas = gachaDatas.OrderBy(item => item.priority).Where(item => item.event_id == 0).ToArray();

            // Passed to the tab component so it knows whether event pickup gachas exist.
            bool existEventPickup = m_eventDatas != null && m_eventDatas.Length != 0;


            //初期表示タブページ
            GachaTab.eTab initTab = GachaTab.eTab.Premium;

            // A valid id opens the tab that holds it (Event or Premium) and is later passed to the
            // page; an unknown id is reset to 0 so no page looks for it.
            if (openGachaId != 0)
            {
                // The tab is chosen only from the gacha's own event_id. The id itself is passed on
                // to that tab's page later.
                GachaMasterData openGachaData = GachaMasterData.GetWithId(openGachaId);

                if (openGachaData != null)
                {
                    bool isPremium = openGachaData.event_id == 0;

                    if (isPremium)
                    {
                        initTab = GachaTab.eTab.Premium;
                    }
                    else
                    {
                        initTab = GachaTab.eTab.Event;
                    }
                }
                else
                {
                    //ガチャIDに該当するTabが見つからなかったので初期化する
                    openGachaId = 0;
                }
            }

            // A shortcut keyword overrides the tab chosen from the id. Any other keyword leaves
            // that choice as it is.
            if (shortCutTarget == "ticket")
            {
                initTab = GachaTab.eTab.Ticket;
            }
            else if (shortCutTarget == "premium")
            {
                initTab = GachaTab.eTab.Premium;
            }

            //タブコンポーネントセットアップ

            m_tab.Setup(initTab, existEventPickup, (tab) =>
            {
                // Tab clicks from the user reach the page with openGachaId 0 and isReload false.
                OnClickTabCallback(tab);
            });

            m_tab.SetTicketNotice();

            // The first page is built here so that it receives the resolved openGachaId.
            OnClickTabCallback(initTab, openGachaId);


            m_performance.gameObject.SetActive(true);

            Menu_NowLoading.Instance.Deactive(true);
        }


        /// <summary>
        /// タブをクリックした時
        /// </summary>
        /// <param name="tab"></param>
        void OnClickTabCallback(GachaTab.eTab tab, int openGachaId = 0, bool isReload = false)
        {
            // Exactly one of the three pages is active at a time. The page matching tab is set up
            // below.
            m_eventPage.gameObject.SetActive(tab == GachaTab.eTab.Event);
            m_premiumPage.gameObject.SetActive(tab == GachaTab.eTab.Premium);
            m_ticketPage.gameObject.SetActive(tab == GachaTab.eTab.Ticket);

            switch (tab)
            {
                case GachaTab.eTab.Event:
                    // Both list pages receive OpenPopup, so picking a gacha on either page opens
                    // the common popup.
                    m_eventPage.Setup(m_eventDatas, openGachaId, OpenPopup, isReload);
                    break;

                case GachaTab.eTab.Premium:
                    m_premiumPage.Setup(m_premiumDatas, openGachaId, OpenPopup, isReload);
                    break;

                case GachaTab.eTab.Ticket:
                    m_ticketPage.Setup(OpenTicketPopup);
                    break;
            }
        }

        /// <summary>
        /// チケットポップアップを開く
        /// </summary>
        /// <param name="ticketId"></param>
        /// <param name="listPos"></param>
        void OpenTicketPopup(int ticketId, Vector3 listPos)
        {
            // The ticket popup is also given OpenPopup, so a ticket roll continues through the
            // same common popup and performance flow.
            StartCoroutine(m_popup.Setup_TicketPopup(ticketId, listPos, OpenPopup));
        }

        /// <summary>
        /// ポップアップを開く
        /// </summary>
        /// <param name="gachaId"></param>
        /// <param name="detailId"></param>
        void OpenPopup(int gachaId, int detailId)
        {
            StartCoroutine(m_popup.Setup_CommonPopup(gachaId, detailId, () =>
            {
                // The performance starts only through the popup's confirm callback.
                StartCoroutine(StartPerformance(gachaId, detailId));
            }
            ));
        }

        /// <summary>
        /// 演出スタート
        /// </summary>
        /// <param name="gachaId"></param>
        /// <param name="detailId"></param>
        /// <returns></returns>
        IEnumerator StartPerformance(int gachaId, int detailId)
        {
            // Set before the API call so that back presses are ignored for the whole request and
            // performance.
            m_isPerformance = true;

            GachaId = gachaId;
            GachaDetailId = detailId;

            // The detail is looked up before the API call. Its currency type, cost and roll_count
            // are used afterwards.
            GachaDetailData detailData = GachaMasterData.GetDetailWithId(gachaId, detailId);

            Menu_NowLoading.Instance.Setup_Connecting();

            // The coroutine waits for the roll request to complete before it logs the event or
            // plays anything.
            yield return Apis.Api_GachaRollData(detailId);

            // Only the three stone currency types send an analytics event. For detailId 12 with
            // cost 300, the event is "gacha_detail12" with "stone_cost300".
            switch (detailData.currency_type_enum)
            {
                case GachaDetailData.eCurrencyType.Stone:
                case GachaDetailData.eCurrencyType.FreeStone:
                case GachaDetailData.eCurrencyType.PayStone:
                    //ジェム
                    MetapsAnalyticsScript.TrackEvent("gacha_detail" + detailId, "stone_cost" + detailData.cost);

                    break;
            }

            // The arrays are rebuilt after the roll so that the tab reload in the performance
            // callback uses the master data as it stands after the API call.
            var gachaDatas = GachaMasterData.GetDataAll();

            m_eventDatas = gachaDatas.OrderBy(item => item.priority).Where(item => item.event_id != 0).ToArray();
            m_premiumDatas = gachaDatas.OrderBy(item => item.priority).Where(item => item.event_id == 0).ToArray();

            SoundResource gachaRes = SoundNameList.GetResource(SoundNameList.BGM.BGM_20_GACHA);
            SoundSystem.instance.Play(gachaRes);

            bool isEnd = false;
            m_gachaTop.SetActive(false);
            // When the performance finishes, the callback brings back the top view, reloads the
            // current tab with id 0 and isReload true, and sets isEnd.
            m_performance.Setup(()=> { m_gachaTop.SetActive(true); OnClickTabCallback(m_tab.nowTab, 0, true); isEnd = true;  });

            // Waits one frame at a time until the performance callback has run.
            while (!isEnd) { yield return null; }

            m_limitBreak.SetActive(false);
            m_tab.SetTicketNotice();

            // A roll_count of exactly 1 opens the single-result popup. Any other count, such as
            // 11, opens the multi-result popup. Both popups reopen OpenPopup for another roll.
            if (detailData.roll_count == 1)
            {
                StartCoroutine(m_popup.Setup_ResultOnePopup(gachaId, detailId, m_performance.isSkip, () =>
                {
                    OpenPopup(gachaId, detailId);
                }));
            }
            else
            {
                StartCoroutine(m_popup.Setup_ResultElevenPopup(gachaId, detailId, m_performance.isSkip, () =>
                {
                    OpenPopup(gachaId, detailId);
                }));
            }

            //最後にガチャTOPBGM流す
            SoundResource homeRes = SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_02_HOME);
            // The home BGM replaces the gacha BGM once the result popup coroutine has been
            // started.
            SoundSystem.instance.Play(homeRes);

            // Cleared right after the result popup coroutine is started, not when that popup
            // closes.
            m_isPerformance = false;
        }

        /// <summary>
        /// ショートカットで抽選->演出->トップまで戻る
        /// </summary>
        /// <returns></returns>
        public IEnumerator ShortcutPerformance()
        {
            // No roll API call is made on this path. It only plays the performance and then leaves
            // through a scene change.
            m_performance.gameObject.SetActive(true);

            SoundSystem.instance.StopGroup("bgm");
            SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.BGM.BGM_20_GACHA));

            Menu_NowLoading.Instance.Deactive(true);


            bool isEnd = false;
            m_gachaTop.SetActive(false);
            m_performance.Setup(() => { isEnd = true; });

            while (!isEnd) { yield return null; }

            m_limitBreak.SetActive(false);

            // The loading indicator is shown before the scene change begins.
            Menu_NowLoading.Instance.Setup_NowLoading();

            SoundSystem.instance.StopGroup("bgm");
            SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_02_HOME));

            var param = new System.Collections.Generic.Dictionary<string, object>();
            param.Add("nextScene", "Gacha");

            // Reloading through EntryPoint with nextScene "Gacha" brings the player back to the
            // gacha screen.
            SceneChanger.Instance.Change("EntryPoint", param);
        }



        /// <summary>
        /// 戻るボタンを押した時
        /// </summary>
        public void BackEvent()
        {
            // Back presses are ignored while a roll is in progress or the web view window is open.
            if (m_isPerformance)
            {
                return;
            }

            if (WebViewWindow.Instance.m_isOpenWindow)
            {
                return;
            }

            var scene = SceneChanger.Instance;

            scene.Change("Home", null);
        }
    }
}
