/*
 * One tips window. Setup fills the title and description, shows the image only when both the Image
 * slot and a sprite exist, and activates itself; Close clears the texts and the sprite and hides
 * the window. SetTextAlignment affects only the description.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

public class MenuParts_TipsWindow : MonoBehaviour
{
	[SerializeField]
	private Text m_title;

	[SerializeField]
	private Text m_description;

	[SerializeField]
	private Image m_image;

	public void Setup(TipsMasterData tipsData, Sprite sprite)
	{
		m_title.text			= tipsData.title;
		m_description.text		= tipsData.description_multiline;

		//画像があるなら表示
		if (m_image != null && sprite != null)
		{
			m_image.sprite = sprite;
			m_image.gameObject.SetActive(true);
		}
		else if (m_image != null)
		{
			m_image.gameObject.SetActive(false);
		}

		gameObject.SetActive(true);
	}

	public void Close()
	{
		if (m_image != null)
		{
			m_image.sprite = null;
		}

		m_title.text = string.Empty;
		m_description.text = string.Empty;

		gameObject.SetActive(false);
	}

	public void SetTextAlignment(TextAnchor textPos)
	{
		m_description.alignment = textPos;
	}
}
