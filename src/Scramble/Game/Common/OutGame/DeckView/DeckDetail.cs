/*
 * Fills one deck's summary panel: Setup writes a DECK #n title and the cost average to one decimal
 * place, so 3.456 shows as 3.5, and shows the panel's AlertBadge child only when isDeckFine is
 * false.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;

namespace Scramble.Game.Common.OutGame.DeckView
{
	public class DeckDetail : MonoBehaviour
	{
		[SerializeField]
		private Text m_deckTitle;

		[SerializeField]
		private Text m_average;

		private GameObject m_cachedGameObject;
		public GameObject cachedGameObject
		{
			get
			{
				if(m_cachedGameObject == null)
				{
					m_cachedGameObject = gameObject;
				}
				return m_cachedGameObject;
			}
		}

		private Transform m_cachedTransform;
		public Transform cachedTransform
		{
			get
			{
				if(m_cachedTransform == null)
				{
					m_cachedTransform = transform;
				}
				return m_cachedTransform;
			}
		}

		private void Awake()
		{
			m_cachedGameObject = gameObject;
			m_cachedTransform = transform;
		}

		private void Start()
		{
		}

		public void Setup(int index, double average, bool isDeckFine)
		{
			// index arrives already one-based; DeckButtons.Setup passes its zero-based value plus
			// one.
			m_deckTitle.text = string.Format("DECK #{0}", index);
			m_average.text = string.Format("{0:0.0}", average);

			//! デッキどのアラート設定
			transform.Find("AlertBadge").gameObject.SetActive(!isDeckFine);
		}
	}
}
