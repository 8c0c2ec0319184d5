/*
 * Scroll item for one official content entry. Init stores the URL, shows the entry's type as the
 * label, and makes the button open a browser confirmation dialog for that URL.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;

public class OfficialContentButtonNode : ScrollItem
{
	[SerializeField] private Text m_Nametext;
	[SerializeField] private Button m_button;
	private string m_url;
	public string url
	{
		get { return m_url; }
	}
    public void Init(OfficialContentManager.ContentData data)
    {
		m_url = data.url;

		m_Nametext.text = data.type;

		m_button.onClick.AddListener(()=>{
			ScrambleDialogUtil.ShowDialog_BrowserConfirmation(m_url);
		});
    }
	public override void UpdateView(System.Object viewData = null){}
}
