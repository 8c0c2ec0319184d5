/*
 * Shows the terms-of-use prompt as a small state machine run by View. Each pass of the loop runs
 * the coroutine for the current state, which waits until a button listener changes m_state. Accept
 * ends the loop. Dismissal moves to a caution window whose back button returns to the prompt. The
 * view button opens the terms in a web view and then returns to the prompt. Both windows are
 * closed once View finishes.
 */
using System.Collections;
using UnityEngine;
using Scramble.Game.Common;

public class Menu_TermOfUse_Title : MonoBehaviour
{
    const WebViewWindow.eUrlId TARGET_ENUM_URL = WebViewWindow.eUrlId.TermOfUse;

    [SerializeField] private MenuParts_ButtonSwitch m_buttonSwitchAccept;
    [SerializeField] private MenuParts_ButtonSwitch m_buttonSwitchDismissal;
    [SerializeField] private MenuParts_ButtonSwitch m_buttonSwitchTermOfUseView;
    [SerializeField] private MenuParts_ButtonSwitch m_buttonSwitchCautionBack;

    [SerializeField] private ShareParts_ChainWindow m_windowCheckTerm;
    [SerializeField] private ShareParts_ChainWindow m_windowCaution;

    enum State{
      CheckTerm,
      Caution,
      WebView,
      Max,
    }

    /// <summary>
    /// Max is the terminal state: StateSystem has no case for it, and reaching it stops the View
    /// loop.
    /// </summary>
    private State m_state = State.CheckTerm;
    public IEnumerator View()
    {
      m_state = State.CheckTerm;
      while (m_state != State.Max) {
        yield return StateSystem();
      }

      m_windowCaution.Close();
      m_windowCheckTerm.Close();
    }

    private IEnumerator StateSystem(){
      switch (m_state) {
        case State.CheckTerm:
        {
          yield return State_CheckTerm();
          break;
        }
        case State.Caution:
        {
          yield return State_Caution();
          break;
        }
        case State.WebView:
        {
          yield return State_WebView();
          break;
        }
      }
    }

    private IEnumerator State_CheckTerm()
    {
      // Listeners are set again on every entry to this state, because the caution and web view
      // states both hand control back here.
      m_buttonSwitchAccept.SetOnListener(()=>{
        m_state = State.Max;
      });

      m_buttonSwitchDismissal.SetOnListener(()=>{
        m_state = State.Caution;
      });

      m_buttonSwitchTermOfUseView.SetOnListener(()=>{
        m_state = State.WebView;
      });

      // When control returns from the caution state, its window is still open, so it is closed
      // before the prompt reopens.
      if(m_windowCaution.gameObject.GetActive()){
        m_windowCaution.Close();
      }
      m_windowCheckTerm.Open();

      yield return new WaitUntil(()=>{return m_state != State.CheckTerm;});
    }

    private IEnumerator State_Caution()
    {
      m_buttonSwitchCautionBack.SetOnListener(()=>{
        m_state = State.CheckTerm;
      });
      m_windowCaution.Open();

      yield return new WaitUntil(()=>{return m_state != State.Caution;});
    }

    private IEnumerator State_WebView()
    {
      WebViewWindow.Instance.Setup();
      yield return WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.TermOfUse);

      // This runs only after the web view coroutine has finished, so the prompt reappears once
      // that window is done.
      m_state = State.CheckTerm;
    }
}
