/*
 * Fills one reward icon on the result screen from a TreasureBoxData entry. Setup draws the item
 * icon and type name, then either shows the first-clear marker and stops, or adds power-up and
 * limit-break gauges for materials and cards, a bonus label for boosted rewards and the campaign
 * markers.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Norberex;
using Scramble.Game.Master;
using Scramble.Game.Common.Card.Parts;

namespace Scramble.Game.Result
{
    public class MenuParts_ResultItemIcon : MonoBehaviour
    {
        [SerializeField]
        protected MenuParts_ItemIcon m_item = null;

        [SerializeField]
        protected PowerUpGauge m_powerUpGauge = null;

        [SerializeField]
        protected LimitBreakGauge m_limitBreakGauge = null;
        
        [SerializeField]
        private GameObject m_firstClearObj = null;

        [SerializeField]
        private Text m_firstClearText = null;

        /// <summary>
        /// Bonus label set in the inspector; gold rewards use m_goldPlusStr, every other type this
        /// one.
        /// </summary>
        [SerializeField]
        private string m_treasurePlusStr = "トレジャー＋";

        [SerializeField]
        private string m_goldPlusStr = "ゴールド＋";

        [SerializeField]
        private Text m_abilityText = null;

        [SerializeField]
        private GameObject[] m_campaignObjs = null;

        [SerializeField]
        protected Animator m_animator = null;
        public Animator animator { get { return m_animator; } }
        //-------------------------------------------------------
        // Public メソッド
        //-------------------------------------------------------

        public TreasureBoxData itemData { get; private set; }

        public void Setup(TreasureBoxData data, bool isFirstClear = false)
        {
            // Exposed through itemData once Setup has run.
            itemData = data;

            m_item.SetupIconWithTreasureBoxData(data);

            m_firstClearText.text = data.typeName;

            // First-clear rewards show only the marker; gauges, bonus label and campaign markers
            // are skipped.
            if (isFirstClear)
            {
                m_firstClearObj.SetActive(true);
                return;
            }

            if (data.type_enum == RewardMasterData.eRewardType.Material)
            {
                SetMaterial(data.master_id);
            }
            else if (data.type_enum == RewardMasterData.eRewardType.Card)
            {
                SetCard(data.master_id);
            }

            // Setup only turns objects on and never hides them, so a reused instance keeps what an
            // earlier call showed.
            if(data.is_reward_up)
            {
                if (data.type_enum == RewardMasterData.eRewardType.Gold)
                {
                    m_abilityText.text = m_goldPlusStr;
                }
                else
                {
                    m_abilityText.text = m_treasurePlusStr;
                }
            }

            if (data.is_campaign)
            {
                foreach (GameObject obj in m_campaignObjs)
                {
                    obj.SetActive(true);
                }
            }
        }

        private void SetMaterial(int masterId)
        {
            UserCardData data = UserCardData.GetWithCardId(masterId);

            if (data == null || data.id == 0)
            {
                data = new UserCardData();
                data.card_id = masterId;
                data.level = 1;
            }

            m_powerUpGauge.gameObject.SetActive(true);
            m_powerUpGauge.Setup(data);
        }

        private void SetCard(int masterId)
        {
            UserCardData data = UserCardData.GetWithCardId(masterId);

            // A card gets gauges only when the user already holds it; otherwise nothing is added.
            if (data == null || data.id == 0)
            {
                return;
            }

            m_powerUpGauge.gameObject.SetActive(true);
            m_powerUpGauge.Setup(data);
            m_limitBreakGauge.gameObject.SetActive(true);
            m_limitBreakGauge.Setup(data);
        }

    }
}
