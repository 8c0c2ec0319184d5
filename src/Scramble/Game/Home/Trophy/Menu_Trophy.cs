/*
 * Drives the trophy menu. It lists the player's trophies for the selected tab category, lets the
 * player claim one trophy or every reachable trophy on the page, then plays the reward sequence.
 * Setup binds the button bar and the tab, then Reload filters the category's data, feeds the
 * scroll view and re-enables its buttons. A claim disables the buttons, calls the receive API,
 * then shows card first-get performances, an info panel and a title/icon dialog in turn before
 * reloading. m_isReceiveApi holds off closing during the request, and GetOpenCategory clears the
 * new flags of categories that have them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.Common;
using Scramble.Lib.Api;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common.Performance;

namespace Scramble.Game.Home.Trophy
{
    public class Menu_Trophy : Menu_AbstractHomeChild
    {
        [SerializeField]
        private PopupAnim m_popupAnim;
        [SerializeField]
        private MenuParts_GiftTrophy_Button m_button;
        [SerializeField]
        private MenuParts_TrophyTab m_tab;
        [SerializeField]
        private MenuParts_TrophyInfo m_info;
        [SerializeField]
        private MenuParts_TrophyScrollView m_scrollView;
        [SerializeField]
        private GameObject m_noneObj;
        [SerializeField]
        private ScrollRect m_scroll;

        /// <summary>
        /// Ids of trophies in the current tab whose count has reached the displayed requirement.
        /// The all-receive button claims exactly these.
        /// </summary>
        private List<int> m_nowPageIds = null;
        private int m_allReceiveCount = 0;

        /// <summary>
        /// Invoked by the close button, but only when no receive request is running.
        /// </summary>
        private System.Action m_onCloseCB = null;

        private MenuParts_Trophy[] m_parts = null;

        /// <summary>
        /// Set once any claim has finished and not reset in this class; read through GetIsReceived.
        /// </summary>
        private bool m_isReceived = false;
        /// <summary>
        /// True from the start of the receive request until it returns; while it is set, the close
        /// button does nothing.
        /// </summary>
        private bool m_isReceiveApi = false;

        public enum ReceiveType
        {
            One = 0,
            All,
        }

        public Menu_Trophy()
        { }
        public void Setup(TrophyMasterData.eCategoryType firstCategory, System.Action onCloseCB)
        {
            m_onCloseCB = onCloseCB;
            if (m_popupAnim != null)
            {
                m_popupAnim.gameObject.SetActive(true);
            }

            m_button.Setup(OnClickBtn);
            m_tab.Setup(firstCategory, OnClickTabBtn);

            m_scroll.verticalNormalizedPosition = 1.0f;

            Reload();
        }

        private void Reload()
        {
            TrophyUserData[] data = TrophyUserData.GetWithCategory(m_tab.nowCategory);

            m_nowPageIds = new List<int>();
            if (data != null && data.Length > 0)
            {
                // A trophy counts as claimable when required_count_disp <= count. For example,
                // required 10 with count 10 is kept, while count 9 is dropped.
                int[] ids = data.Where(item => item.required_count_disp <= item.count).Select(item => item.trophy_id).ToArray();
                m_nowPageIds.AddRange(ids);
            }

            SetData(data);

            m_tab.Initialize();

            // Re-enabling the buttons here also ends the disabled state set by a claim, because
            // ReceiveFlow finishes with Reload.
            SetEnableBtn(true);
        }

        private void SetData(TrophyUserData[] data)
        {
            // The timer is zeroed first so a previous tab's remaining time doesn't carry over when
            // the new tab has no timer.
            m_scrollView.SetRemainingTime(0);

            m_noneObj.SetActive(data == null || data.Length == 0);

            // A countdown shows only for categories other than Normal and Special, when data
            // exists and its first entry has closed_at above zero. For example, a Daily tab whose
            // first trophy has closed_at 0 shows no timer.
            bool isCloseTimer = (m_tab.nowCategory != TrophyMasterData.eCategoryType.Normal && m_tab.nowCategory != TrophyMasterData.eCategoryType.Special && data != null && data.Length > 0 && data[0].closed_at > 0);

            bool isDaily = (m_tab.nowCategory == TrophyMasterData.eCategoryType.Daily);

            m_scrollView.Setup(
                isCloseTimer,
                isDaily,
                data,
                OnClickReceiveOneBtn,
                OnClickTreasureDetailBtn
                );

            if (isCloseTimer == true)
            {
                m_scrollView.SetRemainingTime(data[0].closed_at);
            }

            m_scrollView.SetDailyProgress(isDaily);

            m_scroll.verticalNormalizedPosition = 1.0f;
        }

        public override IEnumerator Open()
        {
            // Without a popup animation the menu counts as open at once, scrolled to the top, and
            // the tutorial is not started.
            if (m_popupAnim == null)
            {
                m_scroll.verticalNormalizedPosition = 1.0f;
                yield break;
            }

            bool isOpen = false;
            m_popupAnim.Open(
                () =>
                {
                    isOpen = true;
                }
                );

            // Waits for the animation callback, resetting the scroll to the top each frame
            // meanwhile. The mission tutorial starts only once the popup is fully open.
            while (isOpen == false)
            {
                yield return null;
                m_scroll.verticalNormalizedPosition = 1.0f;
            }

            TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.MISSION);
        }
        public override IEnumerator Close(bool forceClose = true)
        {
            // An open info panel is closed before the popup closes.
            if (m_info.gameObject.GetActive() == true)
            {
                m_info.Close();
            }

            if (m_popupAnim == null)
            {
                yield break;
            }

            bool isClose = false;
            m_popupAnim.Close(
                () =>
                {
                    isClose = true;
                }
                );

            while (isClose == false)
            {
                yield return null;
            }
        }

        private IEnumerator ReceiveFlow(ReceiveType type, int[] ids)
        {
            string title = string.Empty;
            // The title passed on comes from the first requested id, so for an all-receive it is
            // the first page trophy's title.
            TrophyUserData dat = TrophyUserData.GetWithTrophyId(ids[0]);
            title = dat.title_disp;

            m_isReceiveApi = true;

            Menu_NowLoading.Instance.Setup_Connecting();

            // Earlier received-trophy entries are removed from the pool before the request is
            // sent.
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ReceivedTrophyData);
            yield return Apis.Api_ReceivedTrophyFlow(ids);

            Menu_Header.Instance.Reload();

            // Reload前にローディング閉じておく（Reload中に閉じないとチュートリアル誘導タイミングずれる）.
            Menu_NowLoading.Instance.Deactive();

            // The received flag is raised and closing is allowed again before the reward sequence
            // plays.
            m_isReceived = true;
            m_isReceiveApi = false;

            yield return ReceivedFlow(type, title);

            // Reload runs only after the whole reward sequence, refreshing the list and
            // re-enabling the buttons disabled by the click.
            Reload();
        }

        private IEnumerator ReceivedFlow(ReceiveType type, string title)
        {
            TreasureBoxData[] data = TreasureBoxData.GetReceivedMissionDataAll();
            // A missing or empty received list leads only to the over-limit dialog; no card, info
            // or title/icon step runs.
            if (data == null || data.Length <= 0)
            {
                // 受け取ってない報酬
                NotReceiveFlow();
                yield break;
            }

            // Card first-get performances play before the info panel.
            yield return FirstGetFlow(data);


            // カード報酬が含まれてる場合は単体報酬演出を見せる
            if (data[0].type_enum != RewardMasterData.eRewardType.Title
                    && data[0].type_enum != RewardMasterData.eRewardType.Icon)
            {
                // Only the first reward decides this step. If it is a title or an icon, the info
                // panel is skipped and only the title/icon dialog follows; otherwise the
                // one-receipt or all-receipt panel shows and the flow waits for its close
                // callback.
                bool isClose = false;
                // 単体の報酬とお知らせ
                switch (type)
                {
                    case ReceiveType.One:
                        m_info.Setup_OneAfter(data[0], () =>
                        {
                            isClose = true;
                        });
                        break;
                    case ReceiveType.All:
                        m_info.Setup_AllAfter(data, m_allReceiveCount, () =>
                        {
                            isClose = true;
                        });
                        break;
                }

                while (isClose == false)
                {
                    yield return null;
                }
            }

            // 称号
            // アイコン
            yield return TitleIconGetFlow(data, title);
        }

        /// <summary>
        /// Opens a dialog with a single return button telling the player the rewards exceed the
        /// holding limit; its callback only closes it.
        /// </summary>
        private void NotReceiveFlow()
        {
            // 受け取れません
            Menu_CommonDialog dialog = Menu_CommonDialog.CreateInstance.Setup_Return(
                "所持上限オーバーで受け取れません。",
                (obj) =>
                {
                    obj.CloseSelf();
                }
                ) as Menu_CommonDialog;
            // The dialog title is set after the dialog has been created.
            dialog.SetTitle("所持数オーバー");
        }

        private IEnumerator FirstGetFlow(TreasureBoxData[] data)
        {
            ServerDataPool sPool = ServerDataPool.Instance;

            // Each card reward, in list order, gets its own first-get performance, and the next
            // one starts only after the previous one closes.
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i].type_enum == RewardMasterData.eRewardType.Card)
                {
                    bool isClose = false;
                    Menu_CommonPerformance.Instance.Setup_FirstGetCard(
                        data[i].master_id,
                        () =>
                        {
                            isClose = true;
                        });

                    while (isClose == false)
                    {
                        yield return null;
                    }
                }
            }
        }

        private IEnumerator TitleIconGetFlow(TreasureBoxData[] datas, string title)
        {
            // Title rewards are keyed by master_id and icon rewards by icon_id. Other reward types
            // are skipped, and when none are collected no dialog opens.
            List<Dialog_FirstGetTitleIcon.TitleIconData> data = new List<Dialog_FirstGetTitleIcon.TitleIconData>();
            foreach (var dat in datas)
            {
                if (dat.type_enum == RewardMasterData.eRewardType.Title)
                {
                    Dialog_FirstGetTitleIcon.TitleIconData d = new Dialog_FirstGetTitleIcon.TitleIconData();
                    d.title_id = dat.master_id;
                    data.Add(d);
                }
                else if (dat.type_enum == RewardMasterData.eRewardType.Icon)
                {
                    Dialog_FirstGetTitleIcon.TitleIconData d = new Dialog_FirstGetTitleIcon.TitleIconData();
                    d.icon_id = dat.icon_id;
                    data.Add(d);
                }
            }
            if (data.Count == 0)
            {
                yield break;
            }

            bool isClose = false;

            // Shows every collected title and icon in one mission-clear dialog and waits until it
            // closes.
            ScrambleDialogUtil.ShowDialog_FirstGetTitleIcon(data.ToArray(), title, Dialog_FirstGetTitleIcon.eGetType.MISSION_CLEAR, () =>
            {
                isClose = true;
            });

            while (isClose == false)
            {
                yield return null;
            }
        }


        private void OnClickBtn(MenuParts_GiftTrophy_Button.eButton btn)
        {
            switch (btn)
            {
                case MenuParts_GiftTrophy_Button.eButton.Close:

                    // Close is ignored while a receive request is running, so the callback can't
                    // fire mid-request.
                    if (m_isReceiveApi == false)
                    {
                        m_onCloseCB();
                    }
                    break;

                case MenuParts_GiftTrophy_Button.eButton.AllReceive:

                    // Claims every mission of the current page whose count is reached.
                    SetEnableBtn(false);
                    // The buttons stay off until ReceiveFlow's closing Reload re-enables them.
                    StartCoroutine(ReceiveFlow(ReceiveType.All, m_nowPageIds.ToArray()));
                    break;
            }
        }
        /// <summary>
        /// Reloads using m_tab.nowCategory; the category passed in is not read here.
        /// </summary>
        private void OnClickTabBtn(TrophyMasterData.eCategoryType categoryType)
        {
            Reload();
        }

        private void OnClickReceiveOneBtn(int id)
        {
            SetEnableBtn(false);
            // Single claims go through the same flow as all-receive, with a one-element id array.
            StartCoroutine(ReceiveFlow(ReceiveType.One, new int[] { id }));
        }

        private void OnClickTreasureDetailBtn(int id)
        {
            ScrambleDialogUtil.ShowDialog_TreasureBoxDetail(id);
        }

        public int GetNowCategory()
        {
            return (int)m_tab.nowCategory;
        }

        /// <summary>
        /// Returns the open categories that hold at least one trophy with is_new set, and clears
        /// is_new on every trophy in those categories. For example, open categories Daily and
        /// Special, where only Daily has a new trophy, return just Daily.
        /// </summary>
        public int[] GetOpenCategory()
        {
            List<int> categorys = new List<int>();
            foreach (int openCategory in m_tab.openCategory)
            {
                TrophyUserData[] datas = TrophyUserData.GetWithCategory((TrophyMasterData.eCategoryType)openCategory);
                if (datas == null || datas.Length == 0)
                {
                    continue;
                }

                int newCount = datas.Where(item => item.is_new == true).Count();
                if (newCount > 0)
                {
                    categorys.Add(openCategory);
                }
            }

            // The flags are cleared after the list is built, so the returned ids reflect the flags
            // as they were.
            SetOpenCategory(categorys.ToArray());
            return categorys.ToArray();
        }

        public bool GetIsReceived()
        {
            return m_isReceived;
        }

        private void SetEnableBtn(bool isEnable)
        {
            m_scrollView.SetEnableBtn(isEnable);
        }

        private void SetOpenCategory(int[] openCategory)
        {
            ServerDataPool pool = ServerDataPool.Instance;
            // Every trophy entry is read and updated, then the pool list is cleared and refilled
            // with the same array.
            TrophyUserData[] datas = pool.GetList(ServerDataPool.eDataType.TrophyUserData).GetDataAll<TrophyUserData>();
            foreach (var data in datas)
            {
                if (openCategory.Contains(data.category) == true)
                {
                    data.is_new = false;
                }
            }
            pool.Clear(ServerDataPool.eDataType.TrophyUserData);
            pool.AddData(ServerDataPool.eDataType.TrophyUserData, datas);
        }
    }
}
