/*
 * Activates one name-plate background for a card by its type. Magic and lord-spell cards share the
 * magic plate, and any other type gets no plate.
 */
using UnityEngine;
using Scramble.Stub.MasterAccessor;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.InGame.View
{
	/// <summary>
	/// カード名前背景アイコン
	/// </summary>
	public class CardNamePlate : MonoBehaviour, ICardData
	{
		[SerializeField]
		private GameObject m_unitNamePlate;

		[SerializeField]
		private GameObject m_magicNamePlate;

		[SerializeField]
		private GameObject m_artifactNamePlate;

		public void SetData(CardRecord cardRecord)
		{
			CardMasterData.eCardType cardType = cardRecord.GetCardType();
			switch (cardType)
			{
				case CardMasterData.eCardType.SERVANT:
					m_unitNamePlate.SetActive(true);
				break;
				case CardMasterData.eCardType.MAGIC:
				case CardMasterData.eCardType.LORD_SPELL:
					m_magicNamePlate.SetActive(true);
				break;
				case CardMasterData.eCardType.ARTIFACT:
					m_artifactNamePlate.SetActive(true);
				break;
                default:
                    break;
			}
		}
	}
}
