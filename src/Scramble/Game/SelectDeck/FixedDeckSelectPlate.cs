/*
 * Shows a set of fixed deck choices as icons. Setup stores the deck data, shows one background
 * icon per deck and selects an index. ChangeSelectIcon lights only the icon at that index and
 * writes that deck's name as the title.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SelectDeck
{
	public class FixedDeckSelectPlate : MonoBehaviour
	{
		[SerializeField]
		private Text m_titleText;

		[SerializeField]
		private GameObject[] m_selectBgIcons;

		[SerializeField]
		private GameObject[] m_selectedIcons;

		private int m_deckCount;

		private Scramble.Game.Master.StaticDeckMasterData[] m_staticdeckData;

		public void Setup(Scramble.Game.Master.StaticDeckMasterData[] staticDeckData, int activeIndex)
		{
			m_deckCount = staticDeckData.Length;
			m_staticdeckData = staticDeckData;
			int index = 0;
			foreach (var gameObject in m_selectBgIcons)
			{
				// With 3 decks and 5 background icons, icons 0–2 are shown and icons 3–4 are
				// hidden.
				gameObject.SetActive((index < m_deckCount));

				index++;
			}

			ChangeSelectIcon(activeIndex);
		}

		public void ChangeSelectIcon(int activeIndex)
		{
			for (int i = 0; i < m_selectedIcons.Length; i++)
			{
				m_selectedIcons[i].SetActive((activeIndex == i));
			}
			// An index outside the stored decks, or a call before Setup, leaves the title
			// unchanged.
			if (m_staticdeckData != null && activeIndex >= 0 && activeIndex < m_staticdeckData.Length)
			{
				m_titleText.text = m_staticdeckData[activeIndex].name;
			}
		}
	}
}
