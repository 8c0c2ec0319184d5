/*
 * Shows a tutorial popup with an in/out animation and hides it once the out animation has left its
 * state. Open activates the object, stores the close callback and plays the opening. Close starts
 * the out animation once, and WaitAnimEnd then calls EndProcess, which runs the callback,
 * deactivates the object and, if set, destroys it.
 */
using System.Collections;
using UnityEngine;

public class TutorialAnimatorTrigger : MonoBehaviour
{
    [Header("Animation設定")]
    [SerializeField] private Animator m_InOutAnimator;

    [Header("終わったら破棄")]
    [SerializeField] private bool m_CloseAfterDestroy = true;

    private bool m_isClosing;

    private System.Action m_CloseCallback;

    /// <summary>
    /// オープン時に行う処理.
    /// </summary>
    /// <param name="closeCallback">Close callback.</param>
    public void Open(System.Action closeCallback = null)
    {
        this.gameObject.SetActive(true);

        m_CloseCallback = closeCallback;
        m_isClosing = false;

        PlayInOutAnim(true);
    }

    /// <summary>
    /// クローズ時に行う処理.
    /// </summary>
    public void Close()
    {
        if (!m_isClosing)
        {
            // m_isClosing makes repeated Close calls do nothing until the next Open resets it.
            m_isClosing = true;
            PlayInOutAnim(false);

            StartCoroutine(WaitAnimEnd());
        }
    }

    private void PlayInOutAnim(bool isOpen)
    {
        if (m_InOutAnimator != null)
        {
            if (isOpen)
            {
                m_InOutAnimator.Play("TutorialPopup_Close");
                m_InOutAnimator.SetTrigger("trgOpen");
            }
            else
            {
                m_InOutAnimator.Play("TutorialPopup_Out");
            }
        }
    }

    private IEnumerator WaitAnimEnd()
    {
        if (m_InOutAnimator != null)
        {
            yield return null;

            AnimatorStateInfo currentAnimatorState = m_InOutAnimator.GetCurrentAnimatorStateInfo(0);
            // After one frame for Play to apply, the loop waits until the state hash changes; with
            // no animator, EndProcess runs at once inside Close.
            while (currentAnimatorState.fullPathHash == m_InOutAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash)
            {
                yield return null;
            }

            yield return null;
        }

        EndProcess();
    }

    private void EndProcess()
    {
        if (m_CloseCallback != null)
        {
            m_CloseCallback();
        }

        this.gameObject.SetActive(false);

        if (m_CloseAfterDestroy)
        {
            Destroy(this.gameObject);
        }
    }
}
