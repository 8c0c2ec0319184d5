/*
 * Draws the cost overlay on a card. SetData picks the mask image for the card type and shows the
 * cost. Updatemask then fills the mask in proportion to the mana still missing and shows how many
 * points are short. The m_isHand and m_forceMask flags, set from outside, take priority in
 * Updatemask. SetData must run before the other methods, because it assigns m_appliedMask.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Stub.MasterAccessor;
using Scramble.Game.Master;

namespace Scramble.InGame.View
{
	/// <summary>
	/// コストマスク
	/// </summary>
	public class CardCostMask : MonoBehaviour, ICardData
	{
		[SerializeField]
		private GameObject m_maskRoot;

		[SerializeField]
		private Image m_servantMask;

		[SerializeField]
		private Image m_artifactMask;

		[SerializeField]
		private Image m_magicMask;

		[SerializeField]
		private Text m_costText;

        private Image m_appliedMask;

        [SerializeField]
        private Text m_enoughText;

        private int m_cost;
        private int m_enoughCostVal;

        private bool m_isHand;
        private bool m_forceMask;

        private bool m_isSetup;

		/// <summary>
		/// All three masks are hidden first, so only the mask for the current type is visible. The
		/// mask starts fully filled.
		/// </summary>
		public void SetData(CardRecord cardRecord)
		{
			m_artifactMask.gameObject.SetActive(false);
            m_servantMask.gameObject.SetActive(false);
            m_magicMask.gameObject.SetActive(false);

            m_cost = cardRecord.GetCost();

            m_costText.text = m_cost.ToString();

			CardMasterData.eCardType cardType = cardRecord.GetCardType();
			switch (cardType)
			{
				case CardMasterData.eCardType.SERVANT:
					m_appliedMask = m_servantMask;
				break;
				case CardMasterData.eCardType.ARTIFACT:
					m_appliedMask = m_artifactMask;
				break;
				case CardMasterData.eCardType.MAGIC:
				case CardMasterData.eCardType.LORD_SPELL:
					m_appliedMask = m_magicMask;
				break;
			}
            m_appliedMask.gameObject.SetActive(true);
            m_appliedMask.fillAmount = 1f;
		}

        /// <summary>
        /// Order of checks: a card not in hand is never masked; a forced mask is always full;
        /// otherwise the fill comes from mana.
        /// </summary>
        public void Updatemask(float manaValue)
        {
            if (!m_isHand)
            {
                m_appliedMask.fillAmount = 0f;
                return;
            }

            if (m_forceMask)
            {
                m_appliedMask.fillAmount = 1f;
                return;
            }
            
            // Mana is truncated before the shortfall is found. Example: cost 5 and mana 3.4 give a
            // shortfall of 2 and a fill of 1 − 3.4/5 = 0.32.
            m_enoughCostVal = m_cost - (int)manaValue;

            // This early return also handles a cost of 0, so the division below never divides by
            // zero.
            if (m_enoughCostVal <= 0)
            {
                m_appliedMask.fillAmount = 0f;
                return;
            }

            m_appliedMask.fillAmount = 1f - manaValue / (float)m_cost;

            // The text is assigned only when the number changes, so the same string is not set
            // again on each call.
            if (m_enoughText.text != m_enoughCostVal.ToString())
            {
                m_enoughText.text = m_enoughCostVal.ToString();
            }
        }

		
		/// <summary>
		/// NextCardのMaskを開く
		/// </summary>
		public void OpenNextCardMask()
		{
			// Clears the mask only on the first call. m_isSetup is never reset here, so later
			// calls do nothing.
			if (m_isSetup)
			{
				return;
			}
			m_isSetup = true;
            m_appliedMask.fillAmount = 0f;
		}

        public void SetHand()
        {
            m_isHand = true;
        }

        public void SetForceMask(bool sw)
        {
            m_forceMask = sw;
        }
	}
}
