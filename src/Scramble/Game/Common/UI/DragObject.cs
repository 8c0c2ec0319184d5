/*
 * Lets a list item under a CustomScrollRect respond to clicks: a click reported by the scroll rect
 * is forwarded to the item's button if that button is interactable, and the button's click asks
 * the scroll rect to Fit this item's RectTransform.
 */
using Scramble.Lib.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scramble.Game.Common.UI
{
	public class DragObject : MonoBehaviour
	{
		private Button m_button;
		private CustomScrollRect m_scrollRect;

		private GameObject m_cachedGameObject = null;
		public GameObject cachedGameObject
		{
			get
			{
				if(m_cachedGameObject == null)
					m_cachedGameObject = gameObject;
				
				return m_cachedGameObject;
			}
		}

		private Transform m_cachedTransform = null;
		public Transform cachedTransform
		{
			get
			{
				if(m_cachedTransform == null)
					m_cachedTransform = transform;
				
				return m_cachedTransform;
			}
		}

		private void Awake()
		{
			m_cachedGameObject = gameObject;
			m_cachedTransform = transform;

			// The first Button found on this object or its children handles the clicks.
			m_button = GetComponentInChildren<Button>();
		}

		private void Start()
		{
			CustomScrollRect rect = GetComponentInParent<CustomScrollRect>();

			// Without a parent CustomScrollRect neither listener is registered, so the button gets
			// no handler from this component.
			if(rect == null) return;

			rect.onClick.AddListener(OnClick);
			m_scrollRect = rect;
			m_button.onClick.AddListener(OnClick);
		}

		private void OnDestroy()
		{
			if(m_scrollRect != null) m_scrollRect.onClick.RemoveListener(OnClick);
		}

		public void OnClick(CustomScrollRect scrollRect, DragObject dragObject)
		{
			// The scroll rect notifies every registered item; only the one named in the event
			// reacts.
			if(dragObject != this) return;
			if(m_button.interactable) m_button.onClick.Invoke();
		}

		public void OnClick()
		{
			
			CustomScrollRect rect = GetComponentInParent<CustomScrollRect>();
			RectTransform rectTransform = GetComponent<RectTransform>();

			// Looks the scroll rect up again rather than using m_scrollRect.
			rect.Fit(rectTransform);
		}
	}
}
