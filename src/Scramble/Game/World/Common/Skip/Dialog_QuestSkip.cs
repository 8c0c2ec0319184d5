/*
 * Quest-skip confirmation dialog. Open resets the pooled arcana recovery data for the quest, reads
 * the quest's treasure boxes and campaign costs to get the arcana cost, wires the buttons and
 * starts a coroutine that refreshes items from the server. That coroutine counts the skip tickets
 * held, compares stamina with the cost and sets two flags. The decision button reads those flags
 * to open the skip result, alert on missing tickets, or offer arcana recovery items. Follow-up
 * dialogs are assigned to OnCloseCompleteCallback before OnClose is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using System.Linq;
using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.AB;
using Scramble.Lib.Api;
using Scramble.Game;
using CommonLib;
using Scramble.Lib;

namespace Scramble.Game.World.Common.Skip
{
	/// <summary>
	/// クエストスキップ確認画面.
	/// </summary>
	public class Dialog_QuestSkip : DialogBase
	{
		[SerializeField]
		private Button m_cancelButton;
		[SerializeField]
		private Button m_decisionButton;
		[SerializeField]
		private Text m_arcanaUseText;
		[SerializeField]
		private Text m_ticketHaveText;
		[SerializeField]
		private Text m_ticketUseText;

		[SerializeField]
		private GameObject m_ticketArrowObj;

        [SerializeField]
        private GameObject m_notArcanaTextObj;
        [SerializeField]
        private GameObject m_notTicketTextObj;
        
        /// <summary>
        /// Item id matched against the user's items to count skip tickets; it can be set in the
        /// inspector.
        /// </summary>
        [SerializeField]
		private int m_skipTicketNumber = 2001;	//チケットのアイテムID。


		int m_nowArcanaCount;
		int m_useArcanaCount;
		int m_haveTicketCount;

		/// <summary>
		/// Keeps the stored cost and its label in step.
		/// </summary>
		int useArcanaCount { set { m_useArcanaCount = value; m_arcanaUseText.text = m_useArcanaCount.ToString(); } }
		int haveTicketCount
		{
			set
			{
				m_haveTicketCount = value;
				// With tickets, shows the held count and the count after using one: 3 shows "3"
				// and "2" with the arrow.
				if (value > 0)
				{
					m_ticketHaveText.text = m_haveTicketCount.ToString();
					m_ticketUseText.text = (m_haveTicketCount - 1).ToString();
					m_ticketArrowObj.SetActive(true);
					m_ticketUseText.gameObject.SetActive(true);
				}else
				{
                    //使用済みは0にしておく
                    m_ticketHaveText.text = "0";
					m_ticketArrowObj.SetActive(false);
					m_ticketUseText.gameObject.SetActive(false);
				}
			}
		}

        System.Action m_closeCallBack;
        System.Action m_eventFinishedCallback;

        void Start()
		{
		}

        /// <summary>
        /// Set in LoadItemData and both false until it finishes, so an earlier decision press
        /// reaches the ticket-shortage alert.
        /// </summary>
        bool m_isHaveTicket;
        bool m_isHaveArcana;

        public void Open(string questType, int questDetailId, System.Action closeCallBack = null, System.Action eventFinishedCallback = null)
		{
			// Cleared before adding so the pool holds only the data for this quest.
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ArcanaRecoveryData);
			ArcanaRecoveryData arcanaData = new ArcanaRecoveryData();
			arcanaData.CreateData(questType, questDetailId);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ArcanaRecoveryData, arcanaData);


            TreasureBoxMasterData[] treasureBoxes = null;
            int[] campaign_cost = null;

            // questType must be "story", "sub" or "event"; any other value leaves treasureBoxes
            // null and the Select below throws.
            switch (questType)
            {
                case "story":
                    {
                        QuestDetailMasterData quest_detail_master = QuestDetailMasterData.GetMaster(questDetailId);
                        QuestRewardMasterData reward_master = QuestRewardMasterData.GetWithId(quest_detail_master.quest_reward_id);

                        treasureBoxes = reward_master.GetTreasureBoxList();
                        campaign_cost = reward_master.GetCampaignCost();
                    }
                    break;

                case "sub":
                    {
                        SubQuestMasterData sub_quest_master = SubQuestMasterData.GetWithId(questDetailId);
                        // Sub and event quests reach their detail through event_quest_detail_id,
                        // while story quests use questDetailId as the detail id directly.
                        SubQuestDetailMasterData sub_quest_detail_master = SubQuestDetailMasterData.GetMaster(sub_quest_master.event_quest_detail_id);
                        SubQuestRewardMasterData reward_master = SubQuestRewardMasterData.GetWithId(sub_quest_detail_master.quest_reward_id);

                        treasureBoxes = reward_master.GetTreasureBoxList();
                        campaign_cost = reward_master.GetCampaignCost();
                    }
                    break;

                case "event":
                    {
                        EventQuestMasterData event_quest_master = EventQuestMasterData.GetWithId(questDetailId);
                        EventQuestDetailMasterData quest_detail_master = EventQuestDetailMasterData.GetMaster(event_quest_master.event_quest_detail_id);
                        EventQuestRewardMasterData reward_master = EventQuestRewardMasterData.GetWithId(quest_detail_master.quest_reward_id);

                        treasureBoxes = reward_master.GetTreasureBoxList();
                        campaign_cost = reward_master.GetCampaignCost();
                    }
                    break;
            }


            // The cost is the largest open cost, replaced by the largest campaign cost when that
            // is non-zero. Open costs {20,40} with campaign {0,30} give 30, while campaign {0,0}
            // keeps 40.
            int useArcanaCount = treasureBoxes.Select(item => item.open_cost).Max();

            if (campaign_cost != null && campaign_cost.Length > 0 && campaign_cost.Max() != 0)
            {
                useArcanaCount = campaign_cost.Max();
            }
            // this. selects the property, whose setter also writes the label; the local of the
            // same name only holds the value.
            this.useArcanaCount = useArcanaCount;



            m_cancelButton.onClick.AddListener(() =>
            {
                OnClose(m_cancelButton.gameObject);
            });

            m_decisionButton.onClick.AddListener(() =>
            {
                OpenQuestResultDialog(questType, questDetailId);
            });

            m_closeCallBack = closeCallBack;
            m_eventFinishedCallback = eventFinishedCallback;

            // Ticket count and stamina come from the coroutine, and Init is called only at its
            // end.
            StartCoroutine(LoadItemData());
		}

		IEnumerator LoadItemData()
		{
            Menu_NowLoading.Instance.Setup_Connecting();

            //通信
            yield return Apis.Api_GetItem();
            Menu_NowLoading.Instance.Deactive_Connecting();

            UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            UserItemData[] itemDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();
            haveTicketCount = 0;
            // The count starts at 0, so no matching item means no ticket; if several entries
            // match, the last one's quantity wins.
            foreach (UserItemData itemData in itemDataList)
            {
                if(itemData.item_id == m_skipTicketNumber)
                {
                    haveTicketCount = itemData.quantity;
                }
            }

            
			m_nowArcanaCount = userData.stamina;


            // Equal stamina and cost counts as enough, so 30 stamina covers a cost of 30.
            m_isHaveArcana = m_nowArcanaCount >= m_useArcanaCount;
            m_isHaveTicket = m_haveTicketCount > 0;

            m_notArcanaTextObj.SetActive(!m_isHaveArcana);
            m_notTicketTextObj.SetActive(!m_isHaveTicket);

            Init();
        }

        void OpenQuestResultDialog(string questname, int questdetailid)
        {
            // An ended event blocks the skip before the ticket and arcana checks. The notice's
            // button runs the event-finished callback, closes the notice and then closes this
            // dialog.
            if (questname == "event")
            {
                EventQuestMasterData eventData = EventQuestMasterData.GetWithId(questdetailid);
                EventQuestClusterData data = EventQuestClusterData.GetWithId(eventData.event_quest_cluster_id);
                if (data.is_finished == true)
                {
                    Menu_CommonDialog dialog = Menu_CommonDialog.CreateInstance.Setup_Return("イベント期間が終了しました。",
                        new System.Action<AbstractDialog>(obj =>
                        {
                            if (m_eventFinishedCallback != null) m_eventFinishedCallback.Invoke();
                            obj.CloseSelf();
                            OnClose(null);
                        })) as Menu_CommonDialog;

                    dialog.SetTitle("イベント期間終了");
                    return;
                }
            }

            // Ticket shortage is checked before arcana shortage, so lacking both shows only the
            // ticket alert.
            if (m_isHaveTicket && m_isHaveArcana)
			{

				// Assigned before OnClose so the result screen is opened from the close callback,
				// with the cost and ticket count captured at load time.
				OnCloseCompleteCallback = () =>
				{
					QuestSkipResult.Instance.Open(questname, questdetailid, m_useArcanaCount, m_haveTicketCount, 1,
							m_closeCallBack, m_eventFinishedCallback);


				};
				OnClose(m_decisionButton.gameObject);
			}
			else if (m_isHaveTicket == false)
			{
				AlertMessage.Instance.PlayAlert("クエストをスキップするための\nチケットが不足しています");
			}
			else if (m_isHaveArcana == false)
			{
				OpenItemList();
			}
		}


		void OpenItemList()
		{
            // The item list is read now, from data LoadItemData refreshed, and handed to the
            // recovery dialog from the close callback.
            UserItemData[] itemList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();

            OnCloseCompleteCallback = () =>
			{
                ScrambleDialogUtil.ShowDialog_ArcanaRecoveryItems(itemList, null, null);
			};
			OnClose(m_cancelButton.gameObject);
		}
	}
}
