/*
 * A singleton popup that shows the rewards of a quest skip and repeats the skip on request. Open
 * stores the counts and costs, resolves names by quest type, wires the buttons and back key,
 * activates the object and starts the first Load. Load locks the buttons through m_isOpen, fetches
 * rewards, updates the counters, plays the opening on the first run, feeds the results to the
 * scroll view, waits for its animation and the soul overflow check, then unlocks. OnTapResortie
 * checks the event period, tickets and stones before loading again, and Close does nothing while a
 * Load is running.
 */
namespace Scramble.Game.World.Common.Skip
{
    using CommonLib.UI.UGUILibrary;
    using Scramble.Game;
    using Scramble.Game.Common;
    using Scramble.Game.Master;
    using Scramble.Lib.Api;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// クエストスキップ結果表示ダイアログ
    /// </summary>
    public class QuestSkipResult : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance's Awake and cleared in OnDestroy; a later instance reports a
        /// duplicate and leaves it unchanged.
        /// </summary>
        public static QuestSkipResult Instance = null;

        [SerializeField] private PopupAnim m_popupAnime;
        [SerializeField] private ObjectBackEventOption m_backKeyOption;
        [SerializeField] private Button m_cancelButton;
        [SerializeField] private MenuParts_ButtonSwitch m_cancelSwitchButton;
        [SerializeField] private Button m_resortieButton;
        [SerializeField] private MenuParts_ButtonSwitch m_resortieSwitchButton;
        [SerializeField] private Text m_worldNameText;
        [SerializeField] private Text m_questNameText;
        [SerializeField] private Text m_arcanaHaveText;
        [SerializeField] private Text m_ticketHaveText;
        [SerializeField] private SkipResultScrollView m_reultScrollView;
        [SerializeField] private Text m_useArcanaText;

        private string m_questType = string.Empty;
        private int m_questDetailId;
        private int m_nowArcanaCount; // 現在の秘石数
        private int m_useArcanaCount; // 消費秘石数
        private int m_haveTicketCount; // 所持チケット
        private int m_useTicketCount; // 消費チケット
        private bool m_isOpen;
        /// <summary>
        /// m_isHaveTicket and m_isHaveArcana start false and are set by UpdateArcanaAndTicket; the
        /// stone flag is also set by OnFinishArcanaRecovery. OnTapResortie reads only these flags,
        /// not the raw counts.
        /// </summary>
        private bool m_isHaveTicket;
        private bool m_isHaveArcana;
        /// <summary>
        /// Invoked when a re-sortie finds the event period over, before the popup closes.
        /// </summary>
        private Action m_eventFinishedCallback;

        private void Awake()
        {
            if (Instance != null)
            {
                SingletonError.MultipleError(this, true);
                return;
            }

            Instance = this;
            this.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Start()
        {
        }

        /// <summary>
        /// クエストのスキップ報酬結果を描画
        /// </summary>
        public void Open(string questname, int questdetailid, int useArcanaCount, int haveTicketCount, int useTicketCount, System.Action callback = null, Action eventFinishedCallback = null)
        {
            m_popupAnime.animType = PopupAnim.AnimType.animation_Curve;

            var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            // The count shown as held stones is read from userData.stamina, here and in every
            // later refresh.
            m_nowArcanaCount = userData.stamina;
            m_useArcanaCount = useArcanaCount;
            m_haveTicketCount = haveTicketCount;
            m_useTicketCount = useTicketCount;
            m_eventFinishedCallback = eventFinishedCallback;

            var serverDataPool = ServerDataPool.Instance;

            m_questType = questname;
            m_questDetailId = questdetailid;
            // Names are resolved from master data per quest type. The story title is the bare
            // quest name, and a questname outside the three cases leaves the texts as they were.
            switch (questname)
            {
                case "story":
                    {
                        //クエストの情報を取得する
                        var master = serverDataPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).Search(questdetailid.ToString()) as QuestDetailMasterData;
                        var data = serverDataPool.GetList(ServerDataPool.eDataType.QuestMasterData).Search(master.quest_id.ToString()) as QuestMasterData;
                        var chapter = serverDataPool.GetList(ServerDataPool.eDataType.ChapterMasterData).Search(data.chapter_id.ToString()) as ChapterMasterData;
                        m_worldNameText.text = chapter.name;
                        m_questNameText.text = data.name;
                    }
                    break;
                case "sub":
                    {
                        //クエストの情報を取得する
                        var master = serverDataPool.GetList(ServerDataPool.eDataType.SubQuestMasterData).Search(questdetailid.ToString()) as SubQuestMasterData;
                        var chapter = serverDataPool.GetList(ServerDataPool.eDataType.SubQuestClusterData).Search(master.event_quest_cluster_id.ToString()) as SubQuestClusterData;
                        m_worldNameText.text = chapter.name;
                        m_questNameText.text = master.name;
                    }
                    break;
                case "event":
                    {
                        //クエストの情報を取得する
                        var master = serverDataPool.GetList(ServerDataPool.eDataType.EventQuestMasterData).Search(questdetailid.ToString()) as EventQuestMasterData;
                        var chapter = serverDataPool.GetList(ServerDataPool.eDataType.EventQuestClusterData).Search(master.event_quest_cluster_id.ToString()) as EventQuestClusterData;
                        m_worldNameText.text = chapter.name;
                        m_questNameText.text = master.name;
                    }
                    break;
            }

            m_cancelSwitchButton.SetOnListener(() =>
            {
                this.Close(callback);
            });

            m_resortieSwitchButton.SetOnListener(OnTapResortie);

            // Back-key listeners are cleared before the close handler is added, so repeated Open
            // calls leave only one handler.
            m_backKeyOption.SetLayer("UIPopup");
            m_backKeyOption.SetDepth(20);
            m_backKeyOption.onTapBack.RemoveAllListeners();
            m_backKeyOption.onTapBack.AddListener(() =>
            {
                this.Close(callback);
            });

            this.gameObject.SetActive(true);
            // isInit true makes Load also fetch items and wait for the popup opening animation
            // before it shows the rewards.
            StartCoroutine(Load(m_reultScrollView.InitializeList, true));
        }

        /// <summary>
        /// 秘石とチケットの表示を更新する
        /// </summary>
        /// <param name="nowArcanaCount">現在の秘石数</param>
        /// <param name="haveTicketCount">獲得後の所持チケット</param>
        private void UpdateArcanaAndTicket(int nowArcanaCount, int haveTicketCount)
        {
            //所持数の更新
            var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

            // m_nowArcanaCount still holds the value from before the request, so the text shows
            // how far it dropped: 120 before and 100 now shows 20.
            m_useArcanaText.text = (m_nowArcanaCount - userData.stamina).ToString();

            m_nowArcanaCount = userData.stamina;
            // Enough for another skip when the new count reaches the cost: 30 held with 30 needed
            // passes, and 29 does not.
            m_isHaveArcana = m_nowArcanaCount >= m_useArcanaCount;

            m_haveTicketCount = haveTicketCount;
            // A ticket counts as available whenever at least one is held; m_useTicketCount plays
            // no part in this check.
            m_isHaveTicket = m_haveTicketCount > 0;

            this.m_arcanaHaveText.text = m_nowArcanaCount.ToString();
            this.m_ticketHaveText.text = "×" + m_haveTicketCount.ToString();
        }

        /// <summary>
        /// m_isOpen marks a Load in progress. It turns on the scroll view mask and switches both
        /// buttons off until the end, which also makes Close do nothing in the meantime.
        /// </summary>
        private IEnumerator Load(Action<SkipTreasuresData[], SkipTreasureBoxData> callback, bool isInit = false)
        {
            // Reset here so that the wait below ends only after the scroll view signals the end of
            // this batch's animation.
            this.m_reultScrollView.isEndAnimation = false;

            m_isOpen = true;
            m_reultScrollView.maskObj.SetActive(m_isOpen);
            m_cancelSwitchButton.SwitchButton(!m_isOpen);
            m_resortieSwitchButton.SwitchButton(!m_isOpen);

            Menu_NowLoading.Instance.Setup_Connecting();
            switch (m_questType)
            {
                case "story":
                    yield return Apis.Api_GetSkipTreasuresData(m_questDetailId);
                    break;
                case "sub":
                case "event":
                    yield return Apis.Api_GetSkipEventTreasuresData(m_questDetailId);
                    break;
            }
            yield return Apis.Api_GetMaterials();

            //所持数の更新
            var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            var useArcanaCount = m_nowArcanaCount - userData.stamina;
            m_useArcanaText.text = useArcanaCount.ToString();
            // Every Load, including the first one started from Open, subtracts one from the stored
            // ticket count: Open with haveTicketCount 3 shows ×2 after the first result and ×1
            // after one re-sortie.
            UpdateArcanaAndTicket(userData.stamina, m_haveTicketCount - 1);

            if (isInit)
            {
                // On the first run the items are fetched, and then the coroutine polls each frame
                // until the popup's open callback sets isOpen.
                yield return Apis.Api_GetItem();

                bool isOpen = false;
                m_popupAnime.Open(() =>
                {
                    isOpen = true;
                });
                while (!isOpen)
                {
                    yield return null;
                }
            }

            var treasuresCount = 0;
            // Box data comes from index 0 and the treasures from the whole pooled list; the
            // callback is skipped when that list is null or empty.
            var boxData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SkipTreasureBoxData).GetAtIdx(0) as SkipTreasureBoxData;
            var treasuresDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SkipTreasuresData).GetDataAll<SkipTreasuresData>();

            if (treasuresDataList != null && treasuresDataList.Length > 0)
            {
                treasuresCount = treasuresDataList.Length;
                callback?.Invoke(treasuresDataList, boxData);
            }

            // Waits frame by frame until the scroll view sets isEndAnimation back to true.
            while (!this.m_reultScrollView.isEndAnimation)
            {
                yield return null;
            }            

            // **** ソウルの超過をチェックしてダイアログを表示する ****
            var overflow = SoulOverflowData.GetData();

            // The soul exchange dialog appears only after the reward animation, and only when
            // overflow data exists with isExchange set.
            if (overflow != null && overflow.isExchange)
            {
                ScrambleDialogUtil.ShowDialog_SoulLimitEtherChange(overflow);
            }

            m_isOpen = false;
            m_reultScrollView.maskObj.SetActive(m_isOpen);
            m_cancelSwitchButton.SwitchButton(!m_isOpen);
            m_resortieSwitchButton.SwitchButton(!m_isOpen);
        }

        /// <summary>
        /// クエストスキップを実行する
        /// </summary>
        private void OnTapResortie()
        {
            // For event quests the cluster's is_finished flag is checked first. When it is set, a
            // dialog appears whose button runs m_eventFinishedCallback, closes the dialog and
            // closes this popup without the Open callback, and no skip starts.
            if (m_questType == "event")
            {
                var eventQuestData = EventQuestMasterData.GetWithId(m_questDetailId);
                var eventQuestCluster = EventQuestClusterData.GetWithId(eventQuestData.event_quest_cluster_id);

                // 期間終了の場合はメッセージを表示して進行不可にする                
                if (eventQuestCluster.is_finished)
                {
                    Menu_CommonDialog dlgComp = Menu_CommonDialog.CreateInstance.Setup_Return("イベント期間が終了しました。", (dlg) =>
                    {
                        m_eventFinishedCallback?.Invoke();
                        dlg.CloseSelf();
                        this.Close(null);
                    }) as Menu_CommonDialog;

                    dlgComp.SetTitle("イベント期間終了");
                    return;
                }
            }

            // A ticket shortage takes precedence: with no ticket an alert plays even if stones are
            // also short, and the stone recovery flow starts only when tickets are held but stones
            // are short.
            if (m_isHaveTicket && m_isHaveArcana)
            {
                StartCoroutine(Load(this.m_reultScrollView.AddResultItem));
            }
            else
            {
                if (!m_isHaveTicket)
                {
                    AlertMessage.Instance.PlayAlert("クエストをスキップするための\nチケットが不足しています");
                }
                else if (!m_isHaveArcana)
                {
                    // 秘石画面を表示する
                    StartCoroutine(GetItemsApi());
                }
            }
        }

        /// <summary>
        /// 秘石回復のAPIを実行してポップアップ表示を行う
        /// </summary>
        /// <returns></returns>
        private IEnumerator GetItemsApi()
        {
            // Items are fetched again before the recovery dialog opens so that it receives the
            // current pooled item list.
            Menu_NowLoading.Instance.Setup_Connecting();
            yield return Apis.Api_GetItem();
            Menu_NowLoading.Instance.Deactive_Connecting(true);

            var itemList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();

            ScrambleDialogUtil.ShowDialog_ArcanaRecoveryItems(itemList, OnFinishArcanaRecovery);
        }

        /// <summary>
        /// 秘石回復のポップアップが閉じたときにクエストスキップメニューの秘石の所持数を最新にして制御する
        /// </summary>
        private void OnFinishArcanaRecovery()
        {
            // Called when the recovery dialog closes. It rereads stamina from the pool and updates
            // only the stone count and flag, leaving the tickets unchanged.
            var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

            m_nowArcanaCount = userData.stamina;
            m_isHaveArcana = m_nowArcanaCount >= m_useArcanaCount;

            this.m_arcanaHaveText.text = m_nowArcanaCount.ToString();
        }

        private void Close(System.Action callback)
        {
            // While m_isOpen is true a Load is running, so close requests are ignored. Otherwise
            // the callback runs, the scroll view is released, and the object is deactivated once
            // the close animation finishes.
            if (this.m_isOpen) return;

            callback?.Invoke();

            m_reultScrollView.Release();

            m_popupAnime.Close(() =>
            {
                 this.gameObject.SetActive(false);
            });
        }
    }
}
