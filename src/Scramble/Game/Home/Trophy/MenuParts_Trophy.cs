/*
 * Shows one trophy as a row in a recyclable list. It binds a TrophyUserData and its
 * RewardMasterData to title, reward, progress and gauge texts, a completion date and an item icon.
 * It toggles status-dependent objects and the two buttons. Setup must run before a button is
 * clicked, because the click listeners read the userData and rewardData stored by the most recent
 * Setup. The scroll view calls Setup again each time it reuses the row for another trophy.
 */
namespace Scramble.Game.Home.Trophy
{
    using CommonLib.UI.UGUILibrary;
    using Scramble.Game.Common;
    using Scramble.Game.Master;
    using Scramble.Lib.Api;
    using Scramble.Lib.Util;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Row component driven by the infinity scroll view; each reuse calls Setup with the trophy now
    /// at that position.
    /// </summary>
    public class MenuParts_Trophy : InfinityBaseItem
    {
        [SerializeField]
        private Text[] m_title;
        [SerializeField]
        private Text[] m_reward;
        [SerializeField]
        private Text[] m_rewardCount;
        [SerializeField]
        private Text[] m_achievement;
        [SerializeField]
        private Text m_detail;
        [SerializeField]
        private Text m_completeAt;
        [SerializeField]
        private UnityEngine.UI.Slider m_gauge;
        [SerializeField]
        private MenuParts_ItemIcon m_itemIcon;
        [SerializeField]
        private GameObject m_newObj;
        [SerializeField]
        private GameObject[] m_clearObj;
        [SerializeField]
        private GameObject[] m_challengingObj;
        [SerializeField]
        private GameObject[] m_receivedObj;
        [SerializeField]
        private MenuParts_ButtonSwitch m_receiveBtn;
        [SerializeField]
        private MenuParts_ButtonSwitch m_treasureDetailBtn;
        /// <summary>
        /// Holds the last status applied to the status objects. SetActiveObject runs only when a
        /// new trophy's status differs from this, so objects are not re-toggled for an unchanged
        /// status.
        /// </summary>
        private Scramble.Game.Master.TrophyUserData.eStatus m_status;

        public bool isEnableBtn
        {
            set
            {
                m_receiveBtn.GetButton().enabled = value;
                m_treasureDetailBtn.GetButton().enabled = value;
            }
        }

        public TrophyUserData userData { get; private set; }

        public RewardMasterData rewardData { get; private set; }

        public void Setup(TrophyUserData data)
        {
            ServerDataPool instance = ServerDataPool.Instance;
            this.userData = data;
            this.rewardData = RewardMasterData.GetMaster(data.reward_id);
            // Picks which of the paired text variants to fill: 0 once the trophy is achieved, 1
            // while it is still in progress. For example, required 10 and count 10 gives 0, and
            // count 9 gives 1.
            int index = (this.userData.required_count_disp <= this.userData.count) ? 0 : 1;
            this.m_title[index].text = this.userData.title_disp;
            this.m_detail.text = this.userData.description_disp;
            this.m_reward[index].text = this.rewardData.name;
            this.m_rewardCount[index].text = this.rewardData.quantity.ToString();
            // Caps the displayed count at the requirement, so count 12 with required 10 reads
            // "10/10".
            int achievedCount = (this.userData.required_count_disp < this.userData.count) ? this.userData.required_count_disp : this.userData.count;
            this.m_achievement[index].text = achievedCount + "/" + this.userData.required_count_disp;
            // Uses the raw, uncapped count. Ratios above 1 are clamped by the Slider to its
            // maximum, so 12/10 shows a full gauge.
            this.m_gauge.value = ((float) this.userData.count) / ((float) this.userData.required_count_disp);
            // The "new" marker is hidden once the reward has been received, even if the trophy is
            // still flagged as new.
            this.m_newObj.SetActive(this.userData.is_new && (this.userData.TrophyStatus != TrophyUserData.eStatus.Received));
            if (this.m_status != this.userData.TrophyStatus)
            {
                this.m_status = this.userData.TrophyStatus;
                this.SetActiveObject(this.m_status);
            }
            this.SetItem(this.rewardData);
            this.SetCompleteTime(this.userData.updated_at);
            this.SetBtn(this.rewardData);
        }

        public void SetReceiveBtnCallback(Action<int> onClickCB)
        {
            // The lambda reads userData when the button is clicked, not when the listener is set,
            // so it reports the trophy bound by the latest Setup.
            this.m_receiveBtn.SetOnListener(() => onClickCB(this.userData.trophy_id));
        }

        public void SetTreasureDetailBtnCallback(Action<int> onClickCB)
        {
            // Likewise reads rewardData at click time, passing the reward's master id rather than
            // the trophy id.
            this.m_treasureDetailBtn.SetOnListener(() => onClickCB(this.rewardData.master_id));
        }

        private void SetActiveObject(TrophyUserData.eStatus status)
        {
            for (int i = 0; i < this.m_clearObj.Length; i++)
            {
                // Clear objects stay visible after receipt. Received objects are added on top of
                // them, and the receive button appears only in the Completed state.
                this.m_clearObj[i].SetActive((status == TrophyUserData.eStatus.Completed) || (status == TrophyUserData.eStatus.Received));
            }
            for (int j = 0; j < this.m_challengingObj.Length; j++)
            {
                this.m_challengingObj[j].SetActive(status == TrophyUserData.eStatus.Challenging);
            }
            for (int k = 0; k < this.m_receivedObj.Length; k++)
            {
                this.m_receivedObj[k].SetActive(status == TrophyUserData.eStatus.Received);
            }
            this.m_receiveBtn.gameObject.SetActive(status == TrophyUserData.eStatus.Completed);
        }

        private void SetBtn(RewardMasterData data)
        {
            // The treasure detail button exists only for rewards of the TreasureBox type.
            this.m_treasureDetailBtn.gameObject.SetActive(data.type_enum == RewardMasterData.eRewardType.TreasureBox);
        }

        private void SetCompleteTime(long completeTime)
        {
            // Zero marks a trophy with no completion time. In that case the text is not touched
            // and keeps whatever an earlier Setup wrote into it.
            if (completeTime != 0L)
            {
                UnixTime time = new UnixTime(completeTime);
                DateTime date = time.Date;
                this.m_completeAt.text = date.ToString("yyyy/MM/dd");
            }
        }

        private void SetItem(RewardMasterData data)
        {
            this.m_itemIcon.SetupIconWithRewardMasterData(data);
        }

        public void SetActive(bool isActive)
        {
            base.gameObject.SetActive(isActive);
        }
    }
}
