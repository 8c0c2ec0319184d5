/*
 * Shows the header panel for the stationary daily trophy: its title, a progress gauge and the
 * reward quantity. It also shows a completion panel with a formatted message once the trophy is
 * cleared. The scroll view owns this panel, calls Setup with the daily data and then attaches the
 * receive callback.
 */
namespace Scramble.Game.Home.Trophy
{
    using Scramble.Game.Common;
    using Scramble.Game.Master;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class MenuParts_TrophyDailyProgress : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_titleObj;
        [SerializeField]
        private Text m_titleText;
        [SerializeField]
        private Slider m_gauge;
        [SerializeField]
        private Text m_gaugeText;
        [SerializeField]
        private Image m_rewardImage;
        [SerializeField]
        private Text m_rewardCountText;
        [SerializeField]
        private GameObject m_completeObj;
        [SerializeField]
        private Text m_completeText;
        [SerializeField]
        private Image m_completeRewardImage;
        [SerializeField]
        private Text m_completeRewardCountText;
        [SerializeField]
        private MenuParts_ButtonSwitch m_receiveBtn;
        private TrophyUserData m_data;
        /// <summary>
        /// Format string whose {0} is filled with the trophy's required count when the daily trophy
        /// is cleared.
        /// </summary>
        [SerializeField]
        private string m_completeStr = "デイリーミッション{0}個達成!!";

        public bool isEnableBtn
        {
            set
            {
                this.m_receiveBtn.GetButton().enabled = value;
            }
        }

        public void SetActive(bool isActive)
        {
            base.gameObject.SetActive(isActive);
        }

        public void Setup(TrophyUserData data)
        {
            this.m_data = data;
            // The title and completion panels are mutually exclusive: the title shows while
            // uncleared, and the complete object shows once cleared.
            this.m_titleObj.SetActive(!data.isClear);
            this.m_titleText.text = data.title_disp;
            int count = data.count;
            int required_count_disp = data.required_count_disp;
            // Gauge fraction is count over required, for example 3 of 5 gives 0.6.
            this.m_gauge.value = ((float) count) / ((float) required_count_disp);
            RewardMasterData rewardData = RewardMasterData.GetMaster(data.reward_id);
            int rewardCount = rewardData.quantity;
            this.m_rewardCountText.text = rewardCount.ToString();
            this.m_completeObj.SetActive(data.isClear);
            // The completion texts are written only when cleared, so an uncleared setup leaves
            // their earlier contents in the hidden panel.
            if (data.isClear)
            {
                this.m_completeText.text = string.Format(this.m_completeStr, required_count_disp);
                this.m_completeRewardCountText.text = rewardCount.ToString();
            }
        }

        public void SetReceiveBtnCallback(Action<int> onClickCB)
        {
            // Reads m_data when the button is clicked, so the id belongs to the trophy from the
            // latest Setup.
            this.m_receiveBtn.SetOnListener(() => onClickCB(this.m_data.trophy_id));
        }
    }
}
