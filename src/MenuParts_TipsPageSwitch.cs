/*
 * One page dot; the indicator sets its sprite to mark the current page.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_TipsPageSwitch : MonoBehaviour
{
	[SerializeField]
	private Image m_image = null;

	public Sprite image
	{
		set
		{
			m_image.sprite = value;
		}
	}
}
