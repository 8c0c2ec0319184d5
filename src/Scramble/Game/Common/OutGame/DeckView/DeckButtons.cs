/*
 * Shows a row of deck-selection buttons and marks one deck as current. Awake wires each button to
 * raise onClick with that button's list index. Setup hides the current deck's own button, swaps
 * the active sprite and moves the shared DeckDetail panel to the matching sibling slot.
 * SetAlertBadge toggles a child named AlertBadge under one button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Common.OutGame.DeckView
{
	public class DeckButtons : MonoBehaviour
	{
		/// <summary>
		/// 完了した時のListner
		/// </summary>
		[System.Serializable]
		public class ClickEvent : UnityEngine.Events.UnityEvent<int>{};

		[SerializeField]
		private List<Button> m_buttons;

		[SerializeField]
		private DeckDetail m_deckDetail;

		[SerializeField]
		private ScrambleImage m_activeImage;

		[SerializeField]
		private List<Sprite> m_activeSprite;

		public ClickEvent onClick;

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

			for (int i = 0; i < m_buttons.Count; i++)
			{
				// Copying i into idx gives each lambda its own index; a closure over the loop
				// variable itself would make every listener report m_buttons.Count.
				var idx = i;
				m_buttons[i].onClick.AddListener(() =>
				{
					onClick.Invoke(idx);
				});
			}
		}

		private void Start()
		{
		}

		public void Setup(int value, double costAverage, bool isDeckFine = true)
		{
			// value must be a valid index in both m_buttons and m_activeSprite; for value 2 the
			// detail panel moves to sibling slot 2 and is titled DECK #3.
			m_deckDetail.cachedTransform.SetSiblingIndex(value);
			m_deckDetail.Setup(value + 1, costAverage, isDeckFine);

			// All buttons are re-shown first so that only the newly selected one stays hidden
			// after an earlier Setup call.
			foreach (var button in m_buttons)
			{
				button.gameObject.SetActive(true);
			}
			m_activeImage.sprite = m_activeSprite[value];
			m_buttons[value].gameObject.SetActive(false);
		}

		//! デッキダイアログのアラート設定
		public void SetAlertBadge(bool isError, int deckIndex)
		{
			m_buttons[deckIndex].transform.Find("AlertBadge").gameObject.SetActive(isError);
		}
	}
}
