/*
 * Displays one keyword row. Setup stores a name for the label, a description and a callback. A
 * button press passes the displayed name and the description to that callback, and does nothing if
 * no callback was given.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class MenuParts_UnitKeywardNode : MonoBehaviour {
  private int m_KeywardID;
  [SerializeField]
  private Text m_Text;
  [SerializeField]
  private Button m_Button;

  private string m_Description;
  private Action<string, string> m_onPushCallBack;

  void Start() {
    m_Button.onClick.AddListener(this.OnPushKeyward);
  }

  public void Setup(string name, string description, Action<string, string> onPushCallBack) {
    m_Text.text = name;
    m_Description = description;
    m_onPushCallBack = onPushCallBack;
  }

  private void OnPushKeyward() {
    if (m_onPushCallBack != null) {
      m_onPushCallBack.Invoke(m_Text.text, m_Description);
    }
  }
}
