/*
 * Shows a purchase-failure dialog with an optional replacement message; closing restores the
 * earlier text, hides the dialog and runs the caller's callback.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI;using Norberex.BaseSystem.Scene;
/// <summary>
/// Open saves the current text before replacing it, so Open and Close must alternate: a second Open
/// would save the replacement as the text to restore.
/// </summary>
public class ShopBuyFailed : MonoBehaviour {[SerializeField] private GameObject m_dialogObj;[SerializeField] private Text m_messageText;private string m_initMessage;private System.Action m_callBack;public void Open(string message, System.Action callback = null) {m_initMessage = m_messageText.text;if (!string.IsNullOrEmpty(message)) {m_messageText.text = message;}m_dialogObj.SetActive(true);m_callBack = callback;} public void Close() {m_messageText.text = m_initMessage;m_dialogObj.SetActive(false);if(m_callBack != null) {m_callBack();}}}
