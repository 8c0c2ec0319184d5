/*
 * Shows a help message with a close button; the overload that takes a material name replaces the
 * 素材名 placeholder in the message first.
 */
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_HelpGachaPath : DialogBase
{
    [SerializeField] private Button m_closeButton;
    [SerializeField] private Text m_messageText;

    public void Open()
    {
        m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));
    }

    public void Open(string materialName)
    {
        m_messageText.text = m_messageText.text.Replace("素材名", materialName);
        m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));
    }
}
