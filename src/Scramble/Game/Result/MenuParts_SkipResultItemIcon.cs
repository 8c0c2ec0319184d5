/*
 * Builds one reward icon in the quest-skip result list from a SkipTreasuresData entry. Setup
 * stores the entry, writes its type name and icon, turns on whichever gauges inherited from
 * MenuParts_ResultItemIcon fit the reward type, and then sets IsParticleActive, which drives the
 * animator and the particle object. The gauges use the user's card when one is owned; for
 * materials only, card master data is used when none is owned.
 */
namespace Scramble.Game.Result
{
    using Scramble.Game.Master;
    using Scramble.Lib.Api;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// クエストスキップの結果のアイコン
    /// </summary>
    public class MenuParts_SkipResultItemIcon : MenuParts_ResultItemIcon
    {
        [SerializeField]
        private ParticleSystem[] m_particleList;

        [SerializeField]
        private GameObject m_particleObj;

        [SerializeField]
        private Text m_nameText;

        /// <summary>
        /// The entry last passed to Setup; other code can read it, but only Setup sets it.
        /// </summary>
        public SkipTreasuresData skipItemData { get; private set; }
        
        public void Setup(SkipTreasuresData data, bool isAnime, bool isFirstClear = false)
        {
            skipItemData = data;

            var rewardData = new RewardMasterData();
            rewardData.type = data.type;
            rewardData.master_id = data.master_id;
            rewardData.quantity = data.quantity;
            rewardData.parameter1 = data.parameter1;
            rewardData.parameter2 = data.parameter2;

            m_nameText.text = data.typeName;
            m_item.SetupIconWithSkipTreasureBoxData(data);

            // A material shows the power-up gauge for the card named by master_id. A card shows both
            // the power-up and limit-break gauges.
            if (data.type_enum == RewardMasterData.eRewardType.Material)
            {
                this.SetMaterial(data.master_id);
            }
            else if (data.type_enum == RewardMasterData.eRewardType.Card)
            {
                this.SetCard(data.master_id);
            }

            this.IsParticleActive = isAnime;
        }

        /// <summary>
        /// A user card counts as not owned when the lookup returns null or a record whose id is 0.
        /// In that case the card master record with the same id fills the gauge, and if that search
        /// also fails the gauge is left as it was.
        /// </summary>
        private void SetMaterial(int masterId)
        {
            var userCardData = UserCardData.GetWithCardId(masterId);

            if (userCardData == null || userCardData.id == 0)
            {
                var masterCardDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
                var masterCardData = masterCardDataList.Search(masterId.ToString()) as CardMasterData;

                if (masterCardData != null)
                {
                    m_powerUpGauge.gameObject.SetActive(true);
                    m_powerUpGauge.Setup(masterCardData);
                }
            }
            else
            {
                m_powerUpGauge.gameObject.SetActive(true);
                m_powerUpGauge.Setup(userCardData);
            }
        }

        /// <summary>
        /// Unlike SetMaterial there is no master-data fallback: without an owned card (null or id
        /// 0), neither gauge is activated.
        /// </summary>
        private void SetCard(int masterId)
        {
            var userCardData = UserCardData.GetWithCardId(masterId);

            if (userCardData == null || userCardData.id == 0)
            {
                return;
            }

            m_powerUpGauge.gameObject.SetActive(true);
            m_powerUpGauge.Setup(userCardData);

            m_limitBreakGauge.gameObject.SetActive(true);
            m_limitBreakGauge.Setup(userCardData);
        }
        
        /// <summary>
        /// Write-only. true enables the animator and leaves the particle object as it is; false
        /// disables the animator and also hides the particle object.
        /// </summary>
        public bool IsParticleActive
        {
            set
            {
                animator.enabled = value;

                if (!value)
                {
                    m_particleObj.SetActive(value);
                }
            }
        }
    }
}
