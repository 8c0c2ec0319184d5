/*
 * Shows paid, free and total stone counts by substituting them into the labels' existing text.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Lib.Api;
using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;

public class Dialog_PurChaseHistory : DialogBase
{
	[SerializeField]
	private Button m_closeButton;
	[SerializeField]
	private Text m_compensationCountText;
	[SerializeField]
	private Text m_freeCountText;
	[SerializeField]
	private Text m_totalCountText;

    private void Start()
    {

    }

    public void Open(PurChaseHistoryData data)
    {
		// Every "n" in the label's current text is replaced, and {0:#,0} adds group separators;
		// for example, 1234 paid and 50 free give "1,234", "50" and a total of "1,284".
		m_compensationCountText.text =  m_compensationCountText.text.Replace ("n", string.Format ("{0:#,0}", data.vermillion_stone));
		m_freeCountText.text = m_freeCountText.text.Replace ("n", string.Format ("{0:#,0}", data.free_vermillion_stone));
		m_totalCountText.text = m_totalCountText.text.Replace ("n", string.Format("{0:#,0}", data.vermillion_stone + data.free_vermillion_stone));

        m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));
        this.Init();
    }
}
