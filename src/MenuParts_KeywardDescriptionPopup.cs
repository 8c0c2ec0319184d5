/*
 * Opens an animated popup with a heading, a name and a description, and the close button closes it
 * after the close animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_KeywardDescriptionPopup : MonoBehaviour 
{
    [SerializeField] private Text m_HeadTitleText = null;
    [SerializeField] private Text m_TitleText = null;
    [SerializeField] private Text m_DescriptionText = null;
    [SerializeField] private Button m_CloseButton = null;
    [SerializeField] private CommonLib.UI.UGUILibrary.PopupAnim m_PopupAnim = null;

    private void Start()
    {
        m_CloseButton.onClick.AddListener(Close);
    }

    public void Open(string headTitle, string name, string description)
    {
        m_PopupAnim.Open();
        gameObject.SetActive(true);

        // Each text is optional, so a layout without one of them still opens.
        if(m_HeadTitleText != null)
        {
            m_HeadTitleText.text = headTitle;
        }
        if(m_TitleText != null)
        {
            m_TitleText.text = name;
        }
        if (m_DescriptionText != null)
        {
            m_DescriptionText.text = description;
        }
    }

    private void Close()
    {
        // The object is deactivated only once the close animation finishes.
        m_PopupAnim.Close(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
