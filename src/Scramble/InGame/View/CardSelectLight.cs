/*
 * Picks the selection light for a card's type in SetData, then turns it on or off in
 * SetActiveLight. SetData must therefore run first.
 */
using UnityEngine;
using Scramble.Stub.MasterAccessor;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.InGame.View
{
	/// <summary>
	/// カード選択ライト
	/// </summary>
	public class CardSelectLight : MonoBehaviour, ICardData
	{
		[SerializeField]
		private GameObject m_servantActive;

		[SerializeField]
		private GameObject m_artifactActive;

		[SerializeField]
		private GameObject m_magicActive;

        private GameObject m_appliedActive;

		public void SetData(CardRecord cardRecord)
		{
            switch (cardRecord.GetCardType())
			{
				// Magic and lord-spell cards share one light. A type not listed here leaves the
				// earlier choice in place.
				case CardMasterData.eCardType.SERVANT:
					m_appliedActive = m_servantActive;
				break;
				case CardMasterData.eCardType.ARTIFACT:
					m_appliedActive = m_artifactActive;
				break;
				case CardMasterData.eCardType.MAGIC:
				case CardMasterData.eCardType.LORD_SPELL:
					m_appliedActive = m_magicActive;
				break;
			}
		}

        public void SetActiveLight(bool flg)
        {
            m_appliedActive.SetActive(flg);
        }
	}
}
