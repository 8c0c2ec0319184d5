/*
 * Runs the gift box popup, with a Gift tab and a Treasure tab that each show a paged list of
 * entries from the master data. Setup wires the child parts and hands Reload to the tab control.
 * Reload recomputes the page count, returns to page 1 and rebuilds the list, the receive button
 * and the badge counts. Receiving one entry, or every entry on the current page, starts
 * ReceiveFlow. ReceiveFlow calls the server, refetches related data, plays the card and skin
 * performances, shows the result panel and the title or icon dialog, then reloads. Buttons are
 * disabled and closing is ignored while a receive is in flight.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Scramble.Lib.Api;
using Scramble.Lib.Util;
using CommonLib.UI.UGUILibrary;
using System.Linq;

namespace Scramble.Game.Home.Gift
{
    public class Menu_GiftBox : Menu_AbstractHomeChild
    {
        public enum ReceiveType
        {
            One,
            All,
            TreasureOne,
            TreasureAll,
        }

        [SerializeField]
        private PopupAnim m_popupAnim;
        [SerializeField]
        private MenuParts_GiftTrophy_Button m_button;
        [SerializeField]
        private MenuParts_GiftScrollView m_scrollView;
        [SerializeField]
        private MenuParts_GiftTrophy_Page m_page;
        [SerializeField]
        private MenuParts_GiftTab m_tab;
        [SerializeField]
        private MenuParts_GiftInfo m_info;
        [SerializeField]
        private MenuParts_GiftTreasureInfo m_treasureInfo;

        [SerializeField]
        private GameObject m_noneObj;

        [SerializeField]
        private ScrollRect m_scroll;

        /// <summary>
        /// The number of entries per page, read from the constant master. It sets both the page
        /// slice size and the page count.
        /// </summary>
        private int m_maxList;

        /// <summary>
        /// Current page number, counted from 1 (MIN_PAGE).
        /// </summary>
        private int m_nowPage;
        private int m_maxPage;
        /// <summary>
        /// Parallel to m_nowPageRewards, and always rebuilt together with it from the same page
        /// data. The all-receive button sends this array, so it receives only the visible page.
        /// </summary>
        private int[] m_nowPageIds;
        private Master.RewardMasterData.eRewardType[] m_nowPageRewards;

        private System.Action m_onCloseCB;

        private const int MIN_PAGE = 1;

        /// <summary>
        /// 通信中かどうか
        /// </summary>
        private bool isGetApi = false;

        /// <summary>
        /// Must be called before Open, because Open and the receive flows use m_maxList and the
        /// wired child parts.
        /// </summary>
        public void Setup(System.Action onCloseCB)
        {
            m_onCloseCB = onCloseCB;

            m_popupAnim.gameObject.SetActive(true);

            // 1ページ内の最大表示数を取得
            m_maxList = Master.ConstantMasterData.GetInt("gift_box_per_page");

            // それぞれセットアップ
            m_button.Setup(OnClickBtn);
            m_page.Setup(OnClickChangePageBtn);

            // スクロール座標セット
            m_scroll.verticalNormalizedPosition = 1;

            // The tab's change callback is Reload, so switching tabs starts again at page 1 of the
            // other data set. The tab's own Setup does not fire it, so Reload is called explicitly
            // below.
            m_tab.Setup(Reload);

            Reload();
        }

        private void Reload()
        {
            // The order matters: the page count depends on the current tab, and GetNowPageDatas
            // depends on m_nowPage.
            SetMaxPage();
            SetNowPage(MIN_PAGE);
            m_page.SetPage(m_nowPage, m_maxPage);

            Master.TreasureBoxData[] data = GetNowPageDatas();

            // ページにあるアイテムのID格納
            m_nowPageIds = data.Select(item => item.id).ToArray();
            // The reward types are kept so that ReceiveFlow can decide which related data to
            // refetch.
            m_nowPageRewards = data.Select(item => item.type_enum).ToArray();

            // リストに反映
            SetData(data);

            // ボタン表示更新
            SetBtn();

            // ギフト数の表示を更新
            SetHaveCountText();

            // ボタンを押せるように
            SetEnableBtn(true);
        }

        private void SetData(Master.TreasureBoxData[] data)
        {
            // Shows the empty-state object when the page has no entries, for example when the tab
            // holds no data at all.
            m_noneObj.SetActive(data.Length == 0);

            m_scrollView.Setup(data,OnClickReceiveOneBtn, OnClickTreasureDetailBtn);

            // Every list rebuild scrolls back to the top.
            m_scroll.verticalNormalizedPosition = 1;
        }

        public override IEnumerator Open()
        {
            bool isOpen = false;
            // Until the open animation reports completion, the scroll position is set back to the
            // top on every frame.
            m_popupAnim.Open(() => { isOpen = true; });

            while (!isOpen)
            {
                yield return null;
                m_scroll.verticalNormalizedPosition = 1;
            }
        }
        public override IEnumerator Close(bool forceClose = true)
        {
            // Any result panel still open is closed before the popup's own close animation plays.
            if (m_info.gameObject.GetActive())
            {
                m_info.Close();
            }

            if (m_treasureInfo.gameObject.GetActive())
            {
                m_treasureInfo.Close();
            }

            bool isClose = false;
            m_popupAnim.Close(() => { isClose = true; });

            while (!isClose)
            {
                yield return null;
            }
        }

        private IEnumerator ReceiveFlow(ReceiveType type, int[] ids)
        {
            // While this is true, OnClickBtn ignores the Close button. It is cleared only at the
            // very end, after Reload.
            isGetApi = true;

            // ロード表示
            Menu_NowLoading.Instance.Setup_Connecting();

            // Clearing the pool first makes ReceivedFlow read only the result of this request.
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ReceivedGiftData);

            yield return Apis.Api_ReceivedGiftData(ids);

            // 受け取ったアイテムによって、強化素材をロードするか
            bool isReceiveAbilityPowerUp = false;
            bool isReceiveLordPowerUp    = false;

            // This checks the reward types of the whole current page, not only the ids sent. A
            // single receive on a page that also holds power-up materials still triggers the
            // refetch.
            foreach (Master.RewardMasterData.eRewardType reward in m_nowPageRewards)
            {
                switch (reward)
                {
                    case Master.RewardMasterData.eRewardType.AbilityPowerUpMaterial:
                        isReceiveAbilityPowerUp = true;
                        break;
                    case Master.RewardMasterData.eRewardType.LordPowerUpMaterial:
                        isReceiveLordPowerUp = true;
                        break;
                }
            }

            if (isReceiveAbilityPowerUp)
            {
                // スキルで使用する強化素材持ってる分をloadし直す
                yield return Apis.Api_GetMaterials();
            }

            if (isReceiveLordPowerUp)
            {
                // franc経験値(フリーズ対策)
                yield return Apis.Api_GetUserLordData(false);
                yield return Apis.Api_GetUserInfo();
            }

            // ヘッダーのソウルストーン・エーテル・クリスタル欠片の所持数表示を更新
            // フレンドpt・ログインBP分を反映したポイントを表示する
            Menu_Header.Instance.Reload(true);

            Menu_NowLoading.Instance.Deactive(true);

            // 受け取ったアイテムのフロー処理
            yield return ReceivedFlow(type, ids.Length);

            // 全部受け取ったらデータリロード
            Reload();

            isGetApi = false;
        }

        /// <summary>
        /// Turns the server's received-gift result into the on-screen sequence: first-get cards,
        /// limit breaks, first-get skins, the result panel, an optional soul overflow dialog, and
        /// then titles and icons.
        /// </summary>
        private IEnumerator ReceivedFlow(ReceiveType type, int receiveCount)
        {
            Master.TreasureBoxData[] data = Master.TreasureBoxData.GetReceivedGiftDataAll();

            // そもそも配列がnullならIDと一致しない
            if (data == null || data.Length == 0)
            {
                // An empty result is treated as a capacity overflow. The dialog is not awaited, so
                // ReceiveFlow goes straight on to Reload.
                NotReceivedFlow(type);

                yield break;
            }

            // 同じアイテム、カードの数を集計し直す
            Master.TreasureBoxData[] sammaryData = Master.TreasureBoxData.GetSummaryData(data);

            // カードの新規獲得フロー
            yield return FirstGetFlow(sammaryData);

            // カードの限界突破完了フロー
            yield return LimitBreakFlow(sammaryData);

            // スキンの初回獲得フロー
            yield return FirstGetSkinFlow(sammaryData);

            bool isClose = false;

            switch (type)
            {
                case ReceiveType.All:
                    m_info.Setup_AllAfter(
                        sammaryData,
                        data.Length,
                        (receiveCount != data.Length),
                        () =>
                        {
                            isClose = true;
                        });

                    // This waits only for the panel to finish opening. Waiting for it to close
                    // happens later, so the overflow dialog below can appear over it.
                    while (m_info.isOpening)
                    {
                        yield return null;
                    }

                    break;

                case ReceiveType.One:
                    m_info.Setup_OneAfter(
                        sammaryData[0],
                        () =>
                        {
                            isClose = true;
                        });

                    while (m_info.isOpening)
                    {
                        yield return null;
                    }

                    break;
                case ReceiveType.TreasureAll:
                    m_treasureInfo.Setup_AllAfter(
                        sammaryData,
                        () =>
                        {
                            isClose = true;
                        });

                    while (m_treasureInfo.isOpening)
                    {
                        yield return null;
                    }
                    break;

                case ReceiveType.TreasureOne:
                    m_treasureInfo.Setup_OneAfter(
                        sammaryData[0],
                        () =>
                        {
                            isClose = true;
                        });

                    while (m_treasureInfo.isOpening)
                    {
                        yield return null;
                    }
                    break;
            }

            // ソウルの保有上限 超過ギフト受け取っていたら、受け取るか選択してもらう
            Master.SoulOverflowData overflow = Master.SoulOverflowData.GetData();
            // The dialog asking whether to exchange soul over the holding limit is shown only when
            // the server flagged an exchange.
            if (overflow != null && overflow.isExchange)
            {
                ScrambleDialogUtil.ShowDialog_SoulLimitEtherChange(
                    overflow,
                    null);
            }

            // ギフト詳細閉じるの待ち
            while (!isClose)
            {
                yield return null;
            }

            // 称号・アイコン獲得フロー
            yield return TitleIconGetFlow(data);
        }

        private void NotReceivedFlow(ReceiveType type)
        {
            // Only informs the player. It never waits for the dialog to close.
            Menu_CommonDialog dialog = Menu_CommonDialog.CreateInstance.Setup_Return(
                        "所持上限オーバーで受け取れません。",
                        (obj) =>
                        {
                            obj.CloseSelf();
                        },
                        TextAnchor.MiddleCenter,
                        string.Empty
                        ) as Menu_CommonDialog;

            dialog.SetTitle("所持数オーバー");
        }
        /// <summary>
        /// カードの初回獲得演出
        /// </summary>
        private IEnumerator FirstGetFlow(Master.TreasureBoxData[] data)
        {
            ServerDataPool sPool = ServerDataPool.Instance;

            // 初回獲得したカードの演出
            for (int i = 0; i < data.Length; ++i)
            {
                // 初獲得しているなら、演出出す
                if (data[i].is_new && data[i].type_enum == Master.RewardMasterData.eRewardType.Card)
                {
                    bool isClose = false;
                    Common.Performance.Menu_CommonPerformance.Instance.Setup_FirstGetCard(
                        data[i].master_id,
                        () =>
                        {
                            isClose = true;
                        });

                    while (!isClose)
                    {
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// カードの限界突破達成演出
        /// </summary>
        private IEnumerator LimitBreakFlow(Master.TreasureBoxData[] data)
        {
            // もう存在してたら、カードの限界突破演出
            int existLimitBreak = data.Where(item => !item.is_new && item.type_enum == Master.RewardMasterData.eRewardType.Card).Count();

            if (existLimitBreak <= 0)
            {
                yield break;
            }

            // 限界突破素材は、演出で必要なので最新を持ってくる
            yield return Apis.Api_GetMaterials();

            ServerDataPool sPool = ServerDataPool.Instance;

            for (int i = 0; i < data.Length; ++i)
            {
                // 既に所持しているなら、限界突破演出出す
                if (!data[i].is_new && data[i].type_enum == Master.RewardMasterData.eRewardType.Card)
                {
                    bool isClose = false;
                    // The performance gets the received quantity and the soul amount that the
                    // duplicate converted into.
                    Common.Performance.Menu_CommonPerformance.Instance.Setup_LimitBreak(
                        data[i].master_id,
                        data[i].quantity,
                        data[i].card_overlap_result.soul,
                        () =>
                        {
                            isClose = true;
                        });

                    while (!isClose)
                    {
                        yield return null;
                    }
                }
            }
        }
        /// <summary>
        /// 称号・アイコン獲得フロー
        /// </summary>
        private IEnumerator TitleIconGetFlow(Master.TreasureBoxData[] datas)
        {
            System.Collections.Generic.List<Dialog_FirstGetTitleIcon.TitleIconData> titleIconDatas
                = new System.Collections.Generic.List<Dialog_FirstGetTitleIcon.TitleIconData>();

            foreach (Master.TreasureBoxData data in datas)
            {
                // An id of 0 is treated as absent. Entries with neither a title nor an icon add
                // nothing to the dialog.
                if (data.title_id == 0 && data.icon_id == 0)
                {
                    continue;
                }
                Dialog_FirstGetTitleIcon.TitleIconData titleIconData = new Dialog_FirstGetTitleIcon.TitleIconData();

                titleIconData.title_id = data.title_id;
                titleIconData.icon_id = data.icon_id;

                titleIconDatas.Add(titleIconData);
            }

            // When nothing qualifies, no dialog is shown and nothing waits.
            if (titleIconDatas.Count == 0)
            {
                yield break;
            }

			bool isClose = false;
			ScrambleDialogUtil.ShowDialog_FirstGetTitleIcon(
                titleIconDatas.ToArray(),
                string.Empty,
                Dialog_FirstGetTitleIcon.eGetType.GET_CARD,
				() =>
				{
					isClose = true;
				});

			// 称号・アイコン獲得ダイアログ閉じるの待ち
			while (!isClose)
			{
				yield return null;
			}
        }
        /// <summary>
        /// SKINの初回獲得演出
        /// </summary>
        private IEnumerator FirstGetSkinFlow(Master.TreasureBoxData[] data)
        {
            // 初回獲得したSKINの演出
            for (int i = 0; i < data.Length; ++i)
            {
                // 初獲得しているなら、演出出す
                if (data[i].is_new && data[i].type_enum == Master.RewardMasterData.eRewardType.Skin)
                {
                    bool isClose = false;
                    Common.Performance.Menu_CommonPerformance.Instance.Setup_FirstGetSkin(
                        data[i].master_id,
                        () =>
                        {
                            isClose = true;
                        });

                    while (!isClose)
                    {
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Moves one page without any bounds check of its own. It relies on the page part disabling
        /// prev on page 1 and next on the last page.
        /// </summary>
        private void OnClickChangePageBtn(bool isNext)
        {
            SetNowPage(isNext);
            m_page.SetPage(m_nowPage, m_maxPage);

            // リストに反映
            Master.TreasureBoxData[] data = GetNowPageDatas();

            // ページにあるアイテムのID格納
            m_nowPageIds = data.Select(item => item.id).ToArray();
            m_nowPageRewards = data.Select(item => item.type_enum).ToArray();

            // リストに反映
            SetData(data);
        }

        private void OnClickBtn(MenuParts_GiftTrophy_Button.eButton btn)
        {
            switch (btn)
            {
                case MenuParts_GiftTrophy_Button.eButton.Close:

                    // Close is ignored while a receive is in flight. Otherwise the popup could
                    // close during the server flow.
                    if (!isGetApi)
                    {
                        m_onCloseCB();
                    }

                    break;

                case MenuParts_GiftTrophy_Button.eButton.AllReceive:

                    // Disabled until Reload at the end of ReceiveFlow, which stops duplicate
                    // receive requests.
                    SetEnableBtn(false);

                    // The tab decides which result panel ReceivedFlow opens.
                    ReceiveType type = (m_tab.nowTab == MenuParts_GiftTab.eTab.Gift) ? ReceiveType.All : ReceiveType.TreasureAll;

                    StartCoroutine(ReceiveFlow(type, m_nowPageIds));

                    break;
            }
        }

        private void OnClickReceiveOneBtn(int id)
        {
            SetEnableBtn(false);

            ReceiveType type = (m_tab.nowTab == MenuParts_GiftTab.eTab.Gift) ? ReceiveType.One : ReceiveType.TreasureOne;

            StartCoroutine(ReceiveFlow(type, new int[] { id }));
        }

        private void OnClickTreasureDetailBtn(int id)
        {
            ScrambleDialogUtil.ShowDialog_TreasureBoxDetail(id);
        }

        /// <summary>
        /// Returns the slice of the current tab's data for m_nowPage. It returns an empty array
        /// when the data is null or the page is past the end.
        /// </summary>
        private Master.TreasureBoxData[] GetNowPageDatas()
        {
            Master.TreasureBoxData[] gifts = Master.TreasureBoxData.GetGiftDataAll();
            Master.TreasureBoxData[] treasures = Master.TreasureBoxData.GetTreasureGiftDataAll();

            System.Collections.Generic.List<Master.TreasureBoxData> list = new System.Collections.Generic.List<Master.TreasureBoxData>();

            // With m_maxList 10 on page 2, indices 10 to 19 are taken, stopping early at the
            // array's end.
            int start = (m_nowPage - 1) * m_maxList;

            for (int i = start; i < start + m_maxList; ++i)
            {
                if (m_tab.nowTab == MenuParts_GiftTab.eTab.Treasure)
                {
                    if (treasures != null && i < treasures.Length)
                    {
                        list.Add(treasures[i]);
                    }
                }
                else
                {
                    if (gifts != null && i < gifts.Length)
                    {
                        list.Add(gifts[i]);
                    }
                }
            }

            return list.ToArray();
        }

        private void SetNowPage(bool isNext)
        {
            if (isNext)
            {
                ++m_nowPage;
            }
            else
            {
                --m_nowPage;
            }
        }

        private void SetNowPage(int page)
        {
            m_nowPage = page;
        }

        /// <summary>
        /// Rounds up to whole pages. With 10 per page, 25 entries give 3 pages and 0 entries give 0
        /// pages, which is raised to 1 so the display reads 1/1.
        /// </summary>
        private void SetMaxPage()
        {
            int cnt = 0;

            if (m_tab.nowTab == MenuParts_GiftTab.eTab.Gift)
            {
                Master.TreasureBoxData[] gifts = Master.TreasureBoxData.GetGiftDataAll();
                cnt = gifts == null ? 0 : gifts.Length;
            }
            else
            {
                Master.TreasureBoxData[] treasures = Master.TreasureBoxData.GetTreasureGiftDataAll();
                cnt = treasures == null ? 0 : treasures.Length;
            }

            m_maxPage = Mathf.CeilToInt(cnt / (float)m_maxList);

            if (m_maxPage == 0)
            {
                m_maxPage = 1;
            }
        }

        /// <summary>
        /// ボタンを押せるようにする
        /// </summary>
        private void SetEnableBtn(bool isEnable)
        {
            // Disables both the all-receive button and every row's receive button at once.
            m_button.allReceiveBtn = isEnable;
            m_scrollView.SetEnableBtn(isEnable);
        }

        /// <summary>
        /// ボタン表示更新
        /// </summary>
        private void SetBtn()
        {
            // Because the two arrays are built together, either length check alone already decides
            // this.
            m_button.SetActiveAllReceiveBtn(
                (
                    (m_nowPageIds.Length != 0)
                    && (m_nowPageRewards.Length != 0)
                )
            );
        }

        /// <summary>
        /// Both badges are refreshed, not just the badge for the current tab.
        /// </summary>
        private void SetHaveCountText()
        {
            Master.TreasureBoxData[] gifts = Master.TreasureBoxData.GetGiftDataAll();

            var giftQuantity = gifts == null ? 0 : gifts.Length;

            m_tab.giftQuantity = giftQuantity;

            Master.TreasureBoxData[] treasures = Master.TreasureBoxData.GetTreasureGiftDataAll();

            var treasureQuantity = treasures == null ? 0 : treasures.Length;

            m_tab.treasureQuantity = treasureQuantity;
        }

    }
}
