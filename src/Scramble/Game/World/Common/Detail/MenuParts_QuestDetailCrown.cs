/*
 * Shows one mission row of the quest detail dialog: its clear marks, reward icon and text, mission
 * description and an optional gauge. Each Setup_* entry point first works out the clear state from
 * the user mission data for its quest kind. It stores that state in isClear for the caller to
 * read, then fills the display through the shared private helpers. The three clear checks differ
 * only in the user data table and the key field they search.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using Scramble.Lib.Api;
namespace Scramble.Game.World.Common.Detail
{
    public class MenuParts_QuestDetailCrown : MonoBehaviour
    {
        [SerializeField] Text m_missionText;

        [SerializeField] Text m_rewardText;
        
        [SerializeField] GameObject[] m_clearObjs;
        [SerializeField] MenuParts_ItemIcon m_itemIcon;
        [SerializeField] GameObject m_gaugeObj;
        [SerializeField] Image m_gaugeImage;
        [SerializeField] Text m_gaugeText;

        /// <summary>
        /// Written by each Setup_* call; the dialog reads it right after setup to mark the matching
        /// crown slot on the complete part.
        /// </summary>
        public bool isClear { get; private set; }
        
        public void Setup_StoryQuest(int detailId, int missionId, MissionMasterData missionData, RewardMasterData rewradData)
        {
            isClear = IsStoryQuestMissionClear(detailId,missionId);
            SetActiveClearObjs(isClear);
            SetItemIcon(rewradData);
            m_missionText.text = missionData.description;
            SetGauge();
        }

        /// <summary>
        /// Fetches every user mission record whose quest_detail_id equals detailId and returns
        /// false if the first slot is null. Otherwise it finds the first record with the given
        /// mission id, which counts as clear only when completed_at is above 0. A mission id with
        /// no matching record also gives false.
        /// </summary>
        private bool IsStoryQuestMissionClear(int detailId, int missionId)
        {
            bool isClear = false;
            
            var serverData = ServerDataPool.Instance;
            
            UserQuestMissionData[] userQuestMissionData = serverData.GetList(ServerDataPool.eDataType.UserQuestMissionData).SearchAll("quest_detail_id",detailId) as UserQuestMissionData[];

            if (userQuestMissionData[0] == null)
            {
                return false;
            }
            
            foreach (UserQuestMissionData eqmd in userQuestMissionData)
            {
                if (eqmd.mission_id == missionId)
                {
                    if (eqmd.completed_at > 0)//完了してたらtrue
                    {
                        isClear = true;
                    }
                  
                    // Stops at the first record with this mission id, so any later record for the
                    // same mission is never checked.
                    break;
                }
               
            }
            
            return isClear;
        }

        public void Setup_SubQuest(int questId, int missionId, MissionMasterData missionData, RewardMasterData rewradData)
        {
            isClear = IsSubQuestMissionClear(questId,missionId);
            SetActiveClearObjs(isClear);
            SetItemIcon(rewradData);
            m_missionText.text = missionData.description;
            SetGauge();
        }
        
        /// <summary>
        /// Same check as the story version, but it searches the sub quest user missions by their
        /// event_quest_id field, using the quest id.
        /// </summary>
        private bool IsSubQuestMissionClear(int questId, int missionId)
        {
            bool isClear = false;
            
            var serverData = ServerDataPool.Instance;
            
            UserSubQuestMissionData[] userQuestMissionData = serverData.GetList(ServerDataPool.eDataType.UserSubQuestMissionData).SearchAll("event_quest_id",questId) as UserSubQuestMissionData[];

            if (userQuestMissionData[0] == null)
            {
                return false;
            }
            
            foreach (UserSubQuestMissionData eqmd in userQuestMissionData)
            {
                if (eqmd.mission_id == missionId)
                {
                    if (eqmd.completed_at > 0)//完了してたらtrue
                    {
                        isClear = true;
                    }
                  
                    break;
                }
               
            }
            
            return isClear;
        }
        
        public void Setup_EventQuest(int questId, int missionId, MissionMasterData missionData, RewardMasterData rewradData)
        {
            isClear = IsEventQuestMissionClear(questId,missionId);
            SetActiveClearObjs(isClear);
            SetItemIcon(rewradData);
            m_missionText.text = missionData.description;
            SetGauge();
        }

        /// <summary>
        /// Same check again, this time on the event quest user missions, also keyed by
        /// event_quest_id.
        /// </summary>
        private bool IsEventQuestMissionClear(int questId, int missionId)
        {
            bool isClear = false;
            
            var serverData = ServerDataPool.Instance;
            
            UserEventQuestMissionData[] userQuestMissionData = serverData.GetList(ServerDataPool.eDataType.UserEventQuestMissionData).SearchAll("event_quest_id",questId) as UserEventQuestMissionData[];

            if (userQuestMissionData[0] == null)
            {
                return false;
            }
            
            foreach (UserEventQuestMissionData eqmd in userQuestMissionData)
            {
                if (eqmd.mission_id == missionId)
                {
                    if (eqmd.completed_at > 0)//完了してたらtrue
                    {
                        isClear = true;
                    }
                  
                    break;
                }
               
            }
            
            return isClear;
        }
        

        /// <summary>
        /// Switches every clear-mark object on or off together.
        /// </summary>
        void SetActiveClearObjs(bool isActive)
        {
            for (int i = 0; i < m_clearObjs.Length; i++)
            {
                m_clearObjs[i].SetActive(isActive);
            }
        }
        
        void SetItemIcon(RewardMasterData data)
        {
            m_itemIcon.SetupIconWithRewardMasterData(data);
            // The text is the icon's item name, a multiplication sign and the quantity with digit
            // grouping, so 12345 is shown as "12,345" under an English culture.
            m_rewardText.text = m_itemIcon.ItemName + "×" + string.Format("{0:#,0}", data.quantity);
        }

        /// <summary>
        /// Only rows whose prefab has a gauge object touch the gauge, which is reset to empty with
        /// the fixed text 0/10.
        /// </summary>
        void SetGauge()
        {
            if (m_gaugeObj == null) return;

            m_gaugeImage.fillAmount = 0f;
            m_gaugeText.text        = "0/10";
        }
    }
}
