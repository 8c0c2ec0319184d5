/*
 * Page indicator dots. Setup grows a pool of dot instances from m_pageBase as needed, reuses them
 * on later calls and hides any beyond max. ChangePage paints the current dot with m_onSprite and
 * the rest with m_offSprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuParts_TipsPage : MonoBehaviour
{
	[SerializeField]
	private GameObject m_pageBase = null;
	[SerializeField]
	private Sprite m_onSprite = null;
	[SerializeField]
	private Sprite m_offSprite = null;

	private List<MenuParts_TipsPageSwitch> m_partsList;

	private int m_max = 0;
	private int m_current = -1;

	public void Setup(int max, int current)
	{
		if (m_partsList == null)
		{
			m_partsList = new List<MenuParts_TipsPageSwitch>();
		}

		for (int i = m_partsList.Count; i < max; i++)
		{
			GameObject obj = Instantiate(m_pageBase);
			obj.transform.SetParent(transform, false);
			obj.SetActive(true);
			m_partsList.Add(obj.GetComponent<MenuParts_TipsPageSwitch>());
		}

		for (int i = 0; i < max; i++)
		{
			m_partsList[i].gameObject.SetActive(true);
		}

		for (int i = max; i < m_partsList.Count; i++)
		{
			m_partsList[i].gameObject.SetActive(false);
		}

		m_max = max;
		current = Mathf.Clamp(current, 0, max);
		ChangePage(current);
	}

	public void ChangePage(int current)
	{
		// Repaints only when the index differs from the last one painted; m_current starts at -1,
		// so the first call with a valid index paints.
		if (current != m_current)
		{
			for (int i = 0; i < m_max; i++)
			{
				m_partsList[i].image = (i == current) ? m_onSprite : m_offSprite;
			}

			m_current = current;
		}
	}
}
