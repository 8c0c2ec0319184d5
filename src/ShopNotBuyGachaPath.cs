/*
 * Shows a dialog whose text has "nn" replaced by a remaining count. Open saves the template text
 * first, so Close can restore it and leave the placeholder ready for the next Open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopNotBuyGachaPath : MonoBehaviour
{
	public void Open(int remainingnumber = 0)
	{
		this.m_dialogObj.gameObject.SetActive(true);
		this.m_initText = this.m_remainingNumberText.text;
		this.m_remainingNumberText.text = this.m_remainingNumberText.text.Replace("nn", remainingnumber.ToString());
	}

	public void Close()
	{
		this.m_dialogObj.gameObject.SetActive(false);
		this.m_remainingNumberText.text = this.m_initText;
		this.m_initText = string.Empty;
	}

	[SerializeField]
	private Text m_remainingNumberText;

	[SerializeField]
	private GameObject m_dialogObj;

	private string m_initText = string.Empty;
}
