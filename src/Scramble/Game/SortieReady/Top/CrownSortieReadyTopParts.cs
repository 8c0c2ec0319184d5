/*
 * Shows one crown row: it turns the cleared marker on or off by isClear and writes the given text
 * into the crown label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Top
{
	public class CrownSortieReadyTopParts : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_clearObj = null;

		[SerializeField]
		private Text m_crownText = null;


		public void Setup(bool isClear, string crownStr)
		{
			m_clearObj.SetActive(isClear);

			m_crownText.text = crownStr;
		}
	}
}
