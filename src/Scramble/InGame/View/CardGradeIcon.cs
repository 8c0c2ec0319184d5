/*
 * Shows a grade letter icon for a card's rarity. For cards that are not spells, it also shows
 * either a flying icon or an anti-air icon. Like the other card parts, it only activates objects.
 */
using UnityEngine;
using System;
using Scramble.Stub.MasterAccessor;
using Scramble.Lib.Util;
using Scramble.Game.Master;

namespace Scramble.InGame.View
{
	/// <summary>
	/// カードレアリティアイコン
	/// </summary>
	public class CardGradeIcon : MonoBehaviour, ICardData
	{
		[Serializable]
		public class CardGradeIconList
		{
			public GameObject gradeA;
			public GameObject gradeB;
			public GameObject gradeC;
			public GameObject gradeS;
			public GameObject gradeU;
		}
		[SerializeField]
		private GameObject m_FlyIcon;

		[SerializeField]
		private GameObject m_antiAircraftIcon;

		[SerializeField]
		private GameObject m_TowerActive;

        [SerializeField]
        private CardGradeIconList m_gradeList = new CardGradeIconList();

		private float m_timeCount;
		public void SetData(CardRecord cardRecord)
		{
			CardGradeIconList cardGradeIconList = new CardGradeIconList();
			CardMasterData.eCardType cardType = cardRecord.GetCardType();
			switch (cardType)
			{
				case CardMasterData.eCardType.SERVANT:
				case CardMasterData.eCardType.MAGIC:
				case CardMasterData.eCardType.ARTIFACT:
				case CardMasterData.eCardType.LORD_SPELL:
					cardGradeIconList = m_gradeList;
				break;
			}
			CardMasterData.eRarity rarity = cardRecord.GetRarity();
			// The mapping is: normal shows A, uncommon B, rare C, super rare S and ultimate rare
			// U.
			switch (rarity)
			{
				case CardMasterData.eRarity.NORMAL:
					cardGradeIconList.gradeA.SetActive(true);
				break;
				case CardMasterData.eRarity.UNCOMMON:
					cardGradeIconList.gradeB.SetActive(true);
				break;
				case CardMasterData.eRarity.RARE:
					cardGradeIconList.gradeC.SetActive(true);
				break;
				case CardMasterData.eRarity.SUPERRARE:
					cardGradeIconList.gradeS.SetActive(true);
				break;
				case CardMasterData.eRarity.ULTIMATERARE:
					cardGradeIconList.gradeU.SetActive(true);
				break;
			}

			// Magic and lord-spell cards have no unit movement, so they stop after the grade icon.
			if (cardRecord.GetCardType() == CardMasterData.eCardType.MAGIC || cardRecord.GetCardType() == CardMasterData.eCardType.LORD_SPELL)
			{
				return;
			}
			// Flying wins over anti-air: a unit that both flies and attacks the sky shows only the
			// flying icon.
			if (cardRecord.GetUnitRecord().IsMoveSky())
			{
				m_timeCount = 0.0f;
				m_FlyIcon.SetActive(true);
			}
			else if (cardRecord.GetUnitRecord().IsAttackSky())
			{
				m_antiAircraftIcon.SetActive(true);
			}
		}
	}
}
