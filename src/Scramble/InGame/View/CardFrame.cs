/*
 * Turns on the card-type frame and the rarity frame that match a card record. It only activates
 * objects and never hides any. Each card type has its own set of rarity frames, chosen first and
 * then indexed by rarity.
 */
using UnityEngine;
using System;
using Scramble.Stub.MasterAccessor;
using Scramble.Game.Master;

namespace Scramble.InGame.View
{
	/// <summary>
	/// カードフレーム
	/// </summary>
	public class CardFrame : MonoBehaviour, ICardData
	{
		[SerializeField]
		private GameObject m_servant;

		[SerializeField]
		private GameObject m_artifact;

		[SerializeField]
		private GameObject m_magic;

		/// <summary>
		/// Serializable, so each set's four frame objects can be assigned in the Unity inspector.
		/// </summary>
		[Serializable]
		public class RarityFrameList
		{
			public GameObject common;
			public GameObject rare;
			public GameObject superRare;
			public GameObject ulrimateRare;
		}

		[SerializeField]
		private RarityFrameList m_servantFrame = new RarityFrameList();

		[SerializeField]
		private RarityFrameList m_artifactFrame = new RarityFrameList();

		[SerializeField]
		private RarityFrameList m_magicFrame = new RarityFrameList();

		public void SetData(CardRecord cardRecord)
		{
			RarityFrameList rarityFrameList = null;
			CardMasterData.eCardType cardType = cardRecord.GetCardType();
			switch (cardType)
			{
				case CardMasterData.eCardType.SERVANT:
					m_servant.SetActive(true);
					rarityFrameList = m_servantFrame;
				break;
				case CardMasterData.eCardType.MAGIC:
				case CardMasterData.eCardType.LORD_SPELL:
					m_magic.SetActive(true);
					rarityFrameList = m_magicFrame;
				break;
				case CardMasterData.eCardType.ARTIFACT:
					m_artifact.SetActive(true);
					rarityFrameList = m_artifactFrame;
				break;
                // Any unlisted card type falls back to the servant frame, so rarityFrameList is
                // always set before the rarity switch.
                default:
                    m_servant.SetActive(true);
                    rarityFrameList = m_servantFrame;
                    break;

			}
			CardMasterData.eRarity rarity = cardRecord.GetRarity();
			switch (rarity)
			{
				// Uncommon and normal cards share the common frame. Any rarity not listed shows no
				// rarity frame.
				case CardMasterData.eRarity.UNCOMMON:
				case CardMasterData.eRarity.NORMAL:
					rarityFrameList.common.SetActive(true);
				break;
				case CardMasterData.eRarity.RARE:
					rarityFrameList.rare.SetActive(true);
				break;
				case CardMasterData.eRarity.SUPERRARE:
					rarityFrameList.superRare.SetActive(true);
				break;
				case CardMasterData.eRarity.ULTIMATERARE:
					rarityFrameList.ulrimateRare.SetActive(true);
				break;
			}
		}
	}
}
