/*
 * Reports soul counts over the holding limit: Setup shows each of the four soul rows only when its
 * count is positive and always writes the ether count.
 */
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 保持可能幻魂数上限超過通知ダイアログ
/// </summary>
public class Dialog_SoulLimit : DialogBase
{
	[SerializeField] private GameObject m_bronzeSoul;
	[SerializeField] private Text m_bronzeSoulNum; 
	[SerializeField] private GameObject m_silverSoul;
	[SerializeField] private Text m_silverSoulNum;
	[SerializeField] private GameObject m_goldSoul;
	[SerializeField] private Text m_goldSoulNum;
	[SerializeField] private GameObject m_legendarySoul;
	[SerializeField] private Text m_legendarySoulNum;
	[SerializeField] private Text m_etherNum;
	[SerializeField] private Button m_closeBtn;

	private void SetSoul(GameObject gameObject, Text numText, int num)
	{
		if(0 < num)
		{
			// Text is written only on this path; a count of zero or less hides the row and leaves
			// its previous text as it was.
			numText.text = num.ToString();
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void Setup(int bronzeNum, int silverNum, int goldNum, int legendaryNum, int etherNum)
	{
		SetSoul(m_bronzeSoul, m_bronzeSoulNum, bronzeNum);
		SetSoul(m_silverSoul, m_silverSoulNum, silverNum);
		SetSoul(m_goldSoul, m_goldSoulNum, goldNum);
		SetSoul(m_legendarySoul, m_legendarySoulNum, legendaryNum);
		// Unlike the soul rows, ether is never hidden, and a value of 0 is shown as it is.
		m_etherNum.text = etherNum.ToString();
	}

	#region ボタン
	private void Awake()
	{
		m_closeBtn.onClick.AddListener(() => { OnClose(null); });
	}
	#endregion
}
