/*
 * Quest list node for story, sub or event quests. Setup first wires the quest, detail and skip
 * buttons and disables the skip button. The per-type setup then reads the master and user records
 * and fills the enemy thumbnail, new/clear status, three crowns, arcana cost range, campaign
 * button and titles. Earning all three crowns switches to the complete marker and enables the skip
 * button, so button wiring must come before the type setup. For event quests the skip button first
 * checks whether the event has ended, and the stored callbacks run on ticket use or on event end.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Linq;
using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.AB;
using Scramble.Lib.Api;
using Scramble.Game;
using Scramble.Game.Common;

namespace Scramble.Game.World
{
    public class MenuParts_QuestNode : MonoBehaviour
    {
        /// <summary>
        /// Chooses which master and user tables Setup reads and which type string the dialogs
        /// receive.
        /// </summary>
        public enum QuestType
        {
            StoryQuest,
            SubQuest,
            EventQuest
        }

        [SerializeField]
        Image m_enemyImage;

        [SerializeField]
        Text m_orderTitleText;

        [SerializeField]
        Text m_titleText;

        [SerializeField]
        Text m_openCostText;

        [SerializeField]
        GameObject m_newObj;

        [SerializeField]
        GameObject m_clearObj;

        [SerializeField]
        GameObject m_completeObj;

        /// <summary>
        /// Indexed 0 to 2 by SetCrown, so it needs at least three entries.
        /// </summary>
        [SerializeField]
        GameObject[] m_crownObjs;

        [SerializeField]
        Button m_campaignButton;

        [SerializeField]
        private MenuParts_ButtonSwitch m_detailBtn;

        [SerializeField]
        private MenuParts_ButtonSwitch m_ticketBtn;

        [SerializeField]
        private MenuParts_ButtonSwitch m_questBtn;

        [SerializeField]
        Animator m_animator;

        [SerializeField]
        CanvasGroup m_canvasGroup;

        public Animator animator
        {
            get { return m_animator; }
        }

        /// <summary>
        /// Write-only; sets the alpha of the whole node's canvas group.
        /// </summary>
        public float alpha { set { m_canvasGroup.alpha = value; } }

        /// <summary>
        /// Set by each type setup: the parent quest id for story quests, or the id passed to Setup
        /// for sub and event quests.
        /// </summary>
        public int questId { get; private set; }
        /// <summary>
        /// Only Setup_StoryQuest assigns it; other types leave the previous value.
        /// </summary>
        public int questDetailId { get; private set; }   //クエスト詳細クリアで使用。

        /// <summary>
        /// Kept for OnUseEventQuestTicket, which invokes them without null checks, so event nodes
        /// need both.
        /// </summary>
        System.Action m_useTicketCB;
        System.Action m_finishedCB;

        /// <param name="id">ストーリーのときはquest_detail_idを使用</param>
        public void Setup(QuestType questType, int id, System.Action<int> callbackID,
            System.Action useTicketCB = null, System.Action finishedCB = null)
        {
            m_useTicketCB = useTicketCB;
            m_finishedCB = finishedCB;
            // Must come before the type setup. SetBtnCallback disables the skip button and
            // SetCrown re-enables it for fully crowned quests, so the reverse order would leave it
            // off.
            SetBtnCallback(questType, id, callbackID, useTicketCB);
            switch (questType)
            {
                case QuestType.StoryQuest:
                    Setup_StoryQuest(id);
                    break;

                case QuestType.SubQuest:
                    Setup_SubQuest(id);
                    break;

                case QuestType.EventQuest:
                    Setup_EventQuest(id);
                    break;
            }
        }

        /// <summary>
        /// 敵画像を設定.
        /// </summary>
        void SetEnemy(int cardID)
        {
            var manager = AssetManager.Instance;

            // Loads the thumbnail by card id, so card 105 loads "singleassets/thumb_105" as a
            // Sprite.
            m_enemyImage.sprite = manager.GetAsset("singleassets/thumb_" + cardID.ToString(), typeof(Sprite)) as Sprite;
        }

        /// <summary>
        /// クエスト状態を設定.
        /// </summary>
        void SetStatus(int status)
        {
            // Status 1 shows the new marker and 3 the clear marker; any other value shows neither.
            // The complete marker is reset here and may be set again by SetCrown.
            m_newObj.SetActive(status == 1);
            m_clearObj.SetActive(status == 3);
            m_completeObj.SetActive(false);
        }

        /// <summary>
        /// 王冠の状態を設定.
        /// </summary>
        void SetCrown(bool isCrown1, bool isCrown2, bool isCrown3)
        {
            m_crownObjs[0].SetActive(isCrown1);
            m_crownObjs[1].SetActive(isCrown2);
            m_crownObjs[2].SetActive(isCrown3);

            // Runs after SetStatus, so a fully crowned quest shows complete instead of clear; with
            // fewer crowns this leaves the markers and the skip button as they were.
            if (isCrown1 && isCrown2 && isCrown3)
            {
                m_clearObj.SetActive(false);
                m_completeObj.SetActive(true);
                m_ticketBtn.SwitchButton(true);
            }
        }

        /// <summary>
        /// キャンペーンの状態を設定.
        /// </summary>
        void SetCampaign(bool isCampaign, int[] campaignIds, CampaignData.CardCampaignData[] cardCampaignDatas)
        {
            // Visibility follows the flag, but the listener is added either way.
            m_campaignButton.gameObject.SetActive(isCampaign);
            m_campaignButton.onClick.AddListener(() =>
            {
                ScrambleDialogUtil.ShowDialog_CampaignHelp(campaignIds, cardCampaignDatas);
            });
        }

        /// <summary>
        /// 消費アルカナを設定.
        /// </summary>
        void SetOpenCost(TreasureBoxMasterData[] datas, int[] campaignCost)
        {
            // datas must be non-empty because Min and Max throw on an empty sequence; open costs
            // {10,30} give "10～30" and {20,20} give "20".
            int min = datas.Select(item => item.open_cost).Min();
            int max = datas.Select(item => item.open_cost).Max();

            // A non-empty campaign cost list replaces the master costs; zero entries are skipped
            // as "no campaign price". If every entry is zero, the master costs are kept. Example:
            // {0,30,50} gives "30～50".
            if (campaignCost != null && campaignCost.Any((item) => item != 0))
            {
                min = campaignCost.Where((item) => item != 0).Min();
                max = campaignCost.Where((item) => item != 0).Max();
            }


            string openCost = min.ToString();
            if (min != max)
            {
                openCost += "～" + max.ToString();
            }
            m_openCostText.text = openCost;
        }

        /// <summary>
        /// ボタン入力時のコールバックを設定する.
        /// </summary>
        void SetBtnCallback(QuestType questType, int id, System.Action<int> callbackID, System.Action useTicketCB)
        {
            // The quest button hands the same id given to Setup back to the caller.
            m_questBtn.SetOnListener(() =>
            {
                callbackID(id);
            });

            switch (questType)
            {
                case QuestType.StoryQuest:
                    m_detailBtn.SetOnListener(() => ScrambleDialogUtil.ShowDialog_QuestDetail("story", id));
                    m_ticketBtn.SetOnListener(() => ScrambleDialogUtil.ShowDialog_QuestSkip("story", id));
                    break;

                case QuestType.SubQuest:
                    m_detailBtn.SetOnListener(() => ScrambleDialogUtil.ShowDialog_QuestDetail("sub", id));
                    m_ticketBtn.SetOnListener(() => ScrambleDialogUtil.ShowDialog_QuestSkip("sub", id));
                    break;

                case QuestType.EventQuest:
                    m_detailBtn.SetOnListener(() => ScrambleDialogUtil.ShowDialog_QuestDetail("event", id));
                    // Event skips go through OnUseEventQuestTicket so an ended event is caught
                    // before the skip dialog opens.
                    m_ticketBtn.SetOnListener(OnUseEventQuestTicket);
                    break;
            }

            // Starts disabled; only SetCrown turns it on.
            m_ticketBtn.SwitchButton(false);
        }

        void Setup_StoryQuest(int detailID)
        {
            // Story nodes receive a quest detail id and look up the parent quest from it.
            QuestDetailMasterData detailData = QuestDetailMasterData.GetMaster(detailID);
            QuestMasterData data = QuestMasterData.GetWithId(detailData.quest_id);
            QuestRewardMasterData rewardData = QuestRewardMasterData.GetWithId(detailData.quest_reward_id);
            UserQuestDetailData userData = UserQuestDetailData.GetWithDetailId(detailID);
            TreasureBoxMasterData[] treasureBoxdatas = rewardData.GetTreasureBoxList();

            // A missing user record is treated as status 1, which shows the new marker.
            int status = userData != null ? userData.status : 1;
            int[] campaignCost = rewardData.GetCampaignCost();


            questId = data.id;
            questDetailId = detailID;
            // Each crown is one of the reward's three missions, lit when the user's record for
            // that mission has a completion time.
            bool isCrown1 = IsStoryQuestCrownClear(detailID, rewardData.mission_id1);
            bool isCrown2 = IsStoryQuestCrownClear(detailID, rewardData.mission_id2);
            bool isCrown3 = IsStoryQuestCrownClear(detailID, rewardData.mission_id3);
            SetEnemy(detailData.pickup_card_id);
            SetStatus(status);
            SetCrown(isCrown1, isCrown2, isCrown3);
            SetOpenCost(treasureBoxdatas, campaignCost);
            // Either campaign flag shows the campaign button.
            SetCampaign(rewardData.is_campaign || rewardData.is_crush_fort_campaign, rewardData.campaign_ids, rewardData.campaign_cards);
            m_orderTitleText.text = data.order_text_disp;
            m_titleText.text = data.name;
        }

        bool IsStoryQuestCrownClear(int detailID, int missionID)
        {
            bool result = false;

            // The lookup must return at least one element since index 0 is read; a null first
            // element means no missions, so every crown is off.
            UserQuestMissionData[] userMission = UserQuestMissionData.GetWithDetailId(detailID);
            // クエストMissionが無い時は、常にfalse
            if (userMission[0] == null)
            {
                return false;
            }

            // Only the first record with a matching mission id is examined; it counts as cleared
            // when completed_at is above 0.
            foreach (UserQuestMissionData mission in userMission)
            {
                if (mission.mission_id == missionID)
                {
                    if (0 < mission.completed_at)
                    {
                        result = true;
                    }
                    break;
                }
            }

            return result;
        }

        void Setup_SubQuest(int questID)
        {
            // Sub quests receive the sub quest id and reach the detail through
            // event_quest_detail_id.
            SubQuestMasterData data = SubQuestMasterData.GetWithId(questID);
            SubQuestDetailMasterData detailData = SubQuestDetailMasterData.GetMaster(data.event_quest_detail_id);
            SubQuestRewardMasterData rewardData = SubQuestRewardMasterData.GetWithId(detailData.quest_reward_id);
            // Sub quest progress and missions are keyed by quest id, not detail id.
            UserSubQuestDetailData userData = UserSubQuestDetailData.GetWithQuestId(questID);
            TreasureBoxMasterData[] treasureBoxdatas = rewardData.GetTreasureBoxList();

            int status = userData != null ? userData.status : 1;
            int[] campaignCost = rewardData.GetCampaignCost();

            questId = questID;
            bool isCrown1 = IsSubQuestCrownClear(questID, rewardData.mission_id1);
            bool isCrown2 = IsSubQuestCrownClear(questID, rewardData.mission_id2);
            bool isCrown3 = IsSubQuestCrownClear(questID, rewardData.mission_id3);
            SetEnemy(detailData.pickup_card_id);
            SetStatus(status);
            SetCrown(isCrown1, isCrown2, isCrown3);
            SetOpenCost(treasureBoxdatas, campaignCost);
            SetCampaign(rewardData.is_campaign || rewardData.is_crush_fort_campaign, rewardData.campaign_ids, rewardData.campaign_cards);
            m_orderTitleText.text = data.order_text;
            m_titleText.text = data.name;
        }

        bool IsSubQuestCrownClear(int questID, int missionID)
        {
            bool result = false;

            // Same rules as IsStoryQuestCrownClear, keyed by sub quest id.
            UserSubQuestMissionData[] userMission = UserSubQuestMissionData.GetWithQuestId(questID);
            // クエストMissionが無い時は、常にfalse
            if (userMission[0] == null)
            {
                return false;
            }

            foreach (UserSubQuestMissionData mission in userMission)
            {
                if (mission.mission_id == missionID)
                {
                    if (0 < mission.completed_at)
                    {
                        result = true;
                    }
                    break;
                }
            }

            return result;
        }

        void Setup_EventQuest(int questID)
        {
            // Event quests follow the same chain as sub quests, using the event master tables.
            EventQuestMasterData data = EventQuestMasterData.GetWithId(questID);
            EventQuestDetailMasterData detailData = EventQuestDetailMasterData.GetMaster(data.event_quest_detail_id);
            EventQuestRewardMasterData rewardData = EventQuestRewardMasterData.GetWithId(detailData.quest_reward_id);
            UserEventQuestDetailData userData = UserEventQuestDetailData.GetWithQuestId(questID);
            TreasureBoxMasterData[] treasureBoxdatas = rewardData.GetTreasureBoxList();

            int status = userData != null ? userData.status : 1;
            int[] campaignCost = rewardData.GetCampaignCost();

            questId = questID;
            bool isCrown1 = IsEventQuestCrownClear(questID, rewardData.mission_id1);
            bool isCrown2 = IsEventQuestCrownClear(questID, rewardData.mission_id2);
            bool isCrown3 = IsEventQuestCrownClear(questID, rewardData.mission_id3);
            SetEnemy(detailData.pickup_card_id);
            SetStatus(status);
            SetCrown(isCrown1, isCrown2, isCrown3);
            SetOpenCost(treasureBoxdatas, campaignCost);
            SetCampaign(rewardData.is_campaign || rewardData.is_crush_fort_campaign, rewardData.campaign_ids, rewardData.campaign_cards);
            m_orderTitleText.text = data.order_text;
            m_titleText.text = data.name;
        }

        bool IsEventQuestCrownClear(int questID, int missionID)
        {
            bool result = false;

            // Same rules as IsStoryQuestCrownClear, keyed by event quest id.
            UserEventQuestMissionData[] userMission = UserEventQuestMissionData.GetWithQuestId(questID);
            // クエストMissionが無い時は、常にfalse
            if (userMission[0] == null)
            {
                return false;
            }

            foreach (UserEventQuestMissionData mission in userMission)
            {
                if (mission.mission_id == missionID)
                {
                    if (0 < mission.completed_at)
                    {
                        result = true;
                    }
                    break;
                }
            }

            return result;
        }

        void OnUseEventQuestTicket()
        {
            // Relies on questId, which Setup_EventQuest sets during Setup.
            EventQuestMasterData eventData = EventQuestMasterData.GetWithId(questId);
            EventQuestClusterData data = EventQuestClusterData.GetWithId(eventData.event_quest_cluster_id);

            // An ended event shows a notice whose button runs the finished callback and closes the
            // notice; the skip dialog is not opened.
            if (data.is_finished == true)
            {
                Menu_CommonDialog dialog = Menu_CommonDialog.CreateInstance.Setup_Return("イベント期間が終了しました。",
                    new System.Action<AbstractDialog>(obj =>
                    {
                        m_finishedCB.Invoke();
                        obj.CloseSelf();
                    })) as Menu_CommonDialog;

                dialog.SetTitle("イベント期間終了");
                return;
            }

            // The lambdas read the fields only when invoked and pass the use-ticket and
            // event-finished callbacks to the skip dialog.
            ScrambleDialogUtil.ShowDialog_QuestSkip("event", questId, ()=>
            {
                m_useTicketCB.Invoke();
            }, ()=>
            {
                m_finishedCB.Invoke();
            });
        }
    }
}
