/*
 * Shows the rewards of a skipped quest and lets the player skip it again. Open resolves chapter
 * and quest names for the story, sub or event quest type, stores the id and costs, wires the close
 * and re-sortie buttons, and starts Load with the scroll view's InitializeList. Load fetches the
 * skip rewards and current user data, hands the pooled results to the scroll view, and refreshes
 * the held stamina, tickets and stone count. OnTapResortie compares those counts with the costs
 * and either runs Load again with AddResultItem or shows a shortage dialog whose close callback
 * rereads the counts.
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
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// クエストスキップ結果表示ダイアログ
    /// </summary>
    public class Dialog_QuestSkipResult : DialogBase
    {
        [SerializeField]
        private Button m_cancelButton;
        [SerializeField] 
        private ObjectBackEventOption m_backKeyOption;
        [SerializeField] 
        private Button m_resortieButton;
        [SerializeField] 
        private Text m_worldNameText;
        [SerializeField]
        private Text m_questNameText;
        [SerializeField]
        private Text m_energyHaveText;
        [SerializeField]
        private Text m_ticketHaveText;   
        [SerializeField]
        private SkipResultScrollView m_reultScrollView;
        /// <summary>
        /// Set by Open to "story", "sub" or "event"; Load branches on this exact string, and any
        /// other value fetches no rewards.
        /// </summary>
        private string m_questType = string.Empty;
        private int m_questDetailId;
        private int m_nowStamina; // 所持スタミナ
        private int m_haveTicket; // 所持チケット
        private int m_haveArcanaEnough; // 秘石
        /// <summary>
        /// Guards Init so it runs only after the first completed Load, not on every re-sortie.
        /// </summary>
        private bool m_isOpen;
        private int m_useEnergy; // 消費スタミナ
        private int m_useTicket; // 消費チケット

        private void Start()
        {
        }

        /// <summary>
        /// クエストのスキップ報酬結果を描画
        /// </summary>
        public void Open(string questname, int questdetailid, int useenergy, int useticket, Action callback = null)
        {
            var serverDataPool = ServerDataPool.Instance;

            m_questType = questname;
            // Each branch walks master data from the id to its chapter or cluster to get the world
            // title; a questname outside the three cases leaves both texts untouched.
            switch (questname)
            {
                case "story":
                    {
                        //クエストの情報を取得する
                        var master = serverDataPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).Search(questdetailid.ToString()) as QuestDetailMasterData;
                        var data = serverDataPool.GetList(ServerDataPool.eDataType.QuestMasterData).Search(master.quest_id.ToString()) as QuestMasterData;
                        var chapter = serverDataPool.GetList(ServerDataPool.eDataType.ChapterMasterData).Search(data.chapter_id.ToString()) as ChapterMasterData;
                        m_worldNameText.text = chapter.name;
                        // Story quests show the order label and the name joined by a full-width
                        // space, while sub and event quests show only the master name.
                        m_questNameText.text = data.order_text_disp + "　" + data.name;
                    }
                    break;
                case "sub":
                    {
                        //クエストの情報を取得する
                        var master = serverDataPool.GetList(ServerDataPool.eDataType.SubQuestMasterData).Search(questdetailid.ToString()) as SubQuestMasterData;
                        var data = serverDataPool.GetList(ServerDataPool.eDataType.SubQuestDetailMasterData).Search(master.event_quest_detail_id.ToString()) as SubQuestDetailMasterData;
                        var chapter = serverDataPool.GetList(ServerDataPool.eDataType.SubQuestClusterData).Search(master.event_quest_cluster_id.ToString()) as SubQuestClusterData;
                        m_worldNameText.text = chapter.name;
                        m_questNameText.text = master.name;                        
                    }
                    break;
                case "event":
                    {
                        //クエストの情報を取得する
                        var master = serverDataPool.GetList(ServerDataPool.eDataType.EventQuestMasterData).Search(questdetailid.ToString()) as EventQuestMasterData;
                        var data = serverDataPool.GetList(ServerDataPool.eDataType.EventQuestDetailMasterData).Search(master.event_quest_detail_id.ToString()) as EventQuestDetailMasterData;
                        var chapter = serverDataPool.GetList(ServerDataPool.eDataType.EventQuestClusterData).Search(master.event_quest_cluster_id.ToString()) as EventQuestClusterData;
                        m_worldNameText.text = chapter.name;
                        m_questNameText.text = master.name;
                    }
                    break;
            }
            m_questDetailId = questdetailid;
            m_useEnergy = useenergy;
            m_useTicket = useticket;

            // The cancel button and the back key both close through Close with the same callback.
            m_cancelButton.onClick.AddListener(() => 
            {
                Close(callback);
            });

            m_backKeyOption.onTapBack.AddListener(() => 
            {
                Close(callback);
            });
            m_resortieButton.onClick.AddListener(OnTapResortie);

            // InitializeList fills the scroll view for the first result; re-sorties pass
            // AddResultItem instead.
            StartCoroutine(Load(m_reultScrollView.InitializeList));
        }

        /// <summary>
        /// callback receives every pooled SkipTreasuresData and the first SkipTreasureBoxData, and
        /// it is not called when the treasure list is null or empty. The re-sortie button stays
        /// disabled from the start until one second after the counts are refreshed, so a tap cannot
        /// start another Load while this one runs.
        /// </summary>
        private IEnumerator Load(Action<SkipTreasuresData[], SkipTreasureBoxData> callback)
        {
            m_resortieButton.interactable = false;

            Menu_NowLoading.Instance.Setup_Connecting();
            switch (m_questType)
            {
                case "story":
                    // Story quests use one rewards endpoint; sub and event quests share the event
                    // endpoint.
                    yield return Apis.Api_GetSkipTreasuresData(m_questDetailId);
                    break;
                case "sub":
                case "event":
                    yield return Apis.Api_GetSkipEventTreasuresData(m_questDetailId);
                    break;
            }

            // User data is fetched after the rewards so that the counts read below come from the
            // pool after this request; the header is reloaded once the loading indicator is off.
            yield return Apis.Api_GetCuurentUserData();
            Menu_NowLoading.Instance.Deactive_Connecting(true);

            Menu_Header.Instance.Reload();

            var boxData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SkipTreasureBoxData).GetAtIdx(0) as SkipTreasureBoxData; 
            var treasuresDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SkipTreasuresData).GetDataAll<SkipTreasuresData>();

            if (treasuresDataList != null && treasuresDataList.Length > 0)
            {
                callback?.Invoke(treasuresDataList, boxData); 
            }

            //所持数の更新
            var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            var itemDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();

            // 代入
            m_nowStamina = userData.stamina;

            // Both counts are reset first so that an item missing from the list shows 0 rather
            // than an old value. For example, if the list holds only the ticket item with quantity
            // 3, m_haveTicket becomes 3 and m_haveArcanaEnough stays 0.
            m_haveTicket = 0;
            m_haveArcanaEnough = 0;

            foreach (var itemData in itemDataList)
            {
                if (itemData.item_id == 1001)
                {
                    // 秘石
                    m_haveArcanaEnough = itemData.quantity;
                }
                else if (itemData.item_id == 2001)
                {
                    // スキップ用チケット
                    m_haveTicket = itemData.quantity;
                }
            }

            // スタミナ
            m_energyHaveText.text = m_nowStamina.ToString();
            // チケット
            m_ticketHaveText.text = "×" + m_haveTicket;

            // Init runs once per dialog, after the first rewards have been handed to the scroll
            // view.
            if (!m_isOpen)
            {
                m_isOpen = true;
                this.Init();
            }

            yield return new WaitForSeconds(1f);

            m_resortieButton.interactable = true;
        }
        
        private void OnTapResortie()
        {
            // チケット使用数を見て、枚数が足りなかったらはじく処理
            var isTicket = m_haveTicket == 0 || m_haveTicket < m_useTicket;
            // With too few tickets the ticket dialog is shown. With enough tickets but too little
            // stamina the stamina dialog is shown.
            var isStamina = m_nowStamina <= 0 || m_nowStamina < m_useEnergy;
            // True only when no stones are held at all; it is passed to the ticket-shortage dialog
            // together with isTicket.
            var isNotEnough = m_haveArcanaEnough == 0;

            // チケットもスタミナも足りている
            if (!isTicket && !isStamina)
            {
                // A new skip request starts only when both checks pass, and its results go through
                // AddResultItem.
                StartCoroutine(Load(m_reultScrollView.AddResultItem));                
            }
            else
            {
                if (isTicket)
                {
                    ScrambleDialogUtil.ShowDialog_NotEnoughArcana(isNotEnough, isTicket, CloseArcanaRecoveryPopup);
                }
                else if (isStamina)
                {
                    ScrambleDialogUtil.ShowDialog_NotArcana(CloseArcanaRecoveryPopup);
                }
            }
        }

        /// <summary>
        /// 秘石回復画面で購入しないで閉じた時に購入結果で秘石とチケットの更新
        /// </summary>
        private void CloseArcanaRecoveryPopup()
        {
            // Passed as the close callback of both shortage dialogs. It only rereads the pool and
            // makes no server call, so it shows whatever the dialog left there.
            var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            var itemDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();

            // 代入
            m_nowStamina = userData.stamina;

            m_haveTicket = 0;
            m_haveArcanaEnough = 0;

            foreach (var itemData in itemDataList)
            {
                if (itemData.item_id == 1001)
                {
                    // 秘石
                    m_haveArcanaEnough = itemData.quantity;
                }
                else if (itemData.item_id == 2001)
                {
                    // スキップ用チケット
                    m_haveTicket = itemData.quantity;
                }
            }

            // スタミナ
            m_energyHaveText.text = m_nowStamina.ToString();
            // チケット
            m_ticketHaveText.text = "×" + m_haveTicket;
        }

        /// <summary>
        /// The caller's callback runs before the scroll view is released, and OnClose is given the
        /// cancel button's object.
        /// </summary>
        private void Close(System.Action callback)
        {
            callback?.Invoke();

            m_reultScrollView.Release();

            OnClose(m_cancelButton.gameObject);
        }
    }
}
