/*
 * Popup window that can hand off to the next one in a chain. Open activates it, plays the in
 * animation on up to two animators, plays an optional sound and can schedule an automatic close.
 * Closing runs once per opening, whether it comes from the button, from Close or from the timer.
 * It plays the out animation and waits for the first animator to leave its state. Then it runs the
 * close event, wakes the next object and passes on the caller's callback, before deactivating and
 * optionally destroying itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using Scramble.Game.Sound;

public class ShareParts_ChainWindow : MonoBehaviour
{
    [Header("ボタン")]
    [SerializeField]
    private Button m_CloseButton;

    [Header("Animation設定")]
    [SerializeField]
    private Animator m_InOutAnimator = null;

    [SerializeField]
    private bool m_OpenAnimation = true;

    [SerializeField]
    private bool m_CloseAnimation = true;

    [SerializeField]
    private bool m_NextAnimation = false;


    [SerializeField]
    private Animator m_InOutAnimator2 = null;

    [SerializeField]
    private bool m_OpenAnimation2 = true;

    [SerializeField]
    private bool m_CloseAnimation2 = true;

    [SerializeField]
    private bool m_NextAnimation2 = false;

    [Header("オープン・クローズ時の音設定")]
    [SerializeField]
    private SoundNameList.SE m_PlayOpenSound = SoundNameList.SE.INVALIDATE_SE_ID;
    [SerializeField]
    private SoundNameList.SE m_PlayCloseSound = SoundNameList.SE.INVALIDATE_SE_ID;

    [Header("クローズ時、次に起こすオブジェクト")]
    [SerializeField]
    private GameObject m_NextWakeUpObject;

    

    [Header("閉じた後デストロイする？")]
    [SerializeField]
    private bool m_CloseAfterDestroy = false;

    [Header("スクリプトからテキスト設定する用の対象を登録")]
    [SerializeField]
    private Text m_Text;

    [Header("オートクローズ")]
    [SerializeField]
    private bool m_AutoClose;

    [Header("オートクローズ表示時間")]
    [SerializeField]
    private float m_AutoCloseTime;

    [Header("このウィンドウを閉じた時のコールバック")]
    [SerializeField]
    private UnityEngine.Events.UnityEvent m_CurrentWindowCloseCallback;

    /// <summary>
    /// Callback given to Open. It is passed on to a chained window, or run directly when the next
    /// object is not a chain window or there is none.
    /// </summary>
    private Action m_LastCloseCallback;
    /// <summary>
    /// Set on the first close and reset by Open, so a button press and the auto-close timer cannot
    /// both start the closing sequence.
    /// </summary>
    private bool m_isClosing;

    void Start()
    {
        if (m_CloseButton != null)
        {
            m_CloseButton.onClick.AddListener(CloseWindow);
        }
    }

    /// <summary>
    /// 継承して使う用にくぎり入れてるだけ
    /// </summary>
    public void Open(System.Action closeCallback = null)
    {
        // Activating first lets the animators and the coroutine below run, since both need an
        // active GameObject.
        gameObject.SetActive(true);
        m_LastCloseCallback = closeCallback;
        m_isClosing = false;

        PlayInOutAnim(true);

        if (m_PlayOpenSound != SoundNameList.SE.INVALIDATE_SE_ID) Norberex.BaseSystem.Sound.SoundSystem.instance.Play(SoundNameList.GetResource(m_PlayOpenSound), null, 0.0f);

        if (m_AutoClose)
        {
            StartCoroutine(CoAutoClose());
        }
    }
    public void Close()
    {
        CloseWindow();
    }

    //閉じるボタンが押された時・外部から消される時は同じ処理を行う
    private void CloseWindow()
    {
        if (!m_isClosing)
        {
            m_isClosing = true;
            PlayInOutAnim(false);

            if (m_PlayCloseSound != SoundNameList.SE.INVALIDATE_SE_ID) Norberex.BaseSystem.Sound.SoundSystem.instance.Play(SoundNameList.GetResource(m_PlayCloseSound), null, 0.0f);

            StartCoroutine(WaitAnimEnd());
        }

    }
    private void PlayInOutAnim(bool isOpen)
    {
        if (m_InOutAnimator != null)
        {
            if (isOpen)
            {
                // The open animation takes precedence over the next animation; with both off, this
                // animator plays nothing.
                if (m_OpenAnimation)
                {
                    m_InOutAnimator.Play("TutorialPopup_In");
                    m_InOutAnimator.SetTrigger("trgOpen");
                }
                else if (m_NextAnimation)
                {
                    m_InOutAnimator.Play("TutorialPopup_Next");
                    m_InOutAnimator.SetTrigger("trgNext");
                }
            }
            else
            {
                if (m_CloseAnimation)
                {
                    // Jumps straight to the out state, and clears trgOpen and trgNext so an
                    // unconsumed trigger cannot pull the window back in.
                    m_InOutAnimator.Play("TutorialPopup_Out");
                    m_InOutAnimator.SetTrigger("trgClose");
                    m_InOutAnimator.ResetTrigger("trgOpen");
                    m_InOutAnimator.ResetTrigger("trgNext");
                }
            }

        }

        // The second animator follows the same rules with its own flags, independently of the
        // first.
        if (m_InOutAnimator2 != null)
        {
            if (isOpen)
            {
                if (m_OpenAnimation2)
                {
                    m_InOutAnimator2.Play("TutorialPopup_In");
                    m_InOutAnimator2.SetTrigger("trgOpen");
                }
                else if (m_NextAnimation2)
                {
                    m_InOutAnimator2.Play("TutorialPopup_Next");
                    m_InOutAnimator2.SetTrigger("trgNext");
                }
            }
            else
            {
                if (m_CloseAnimation2)
                {
                    m_InOutAnimator2.Play("TutorialPopup_Out");
                    m_InOutAnimator2.SetTrigger("trgClose");
                    m_InOutAnimator2.ResetTrigger("trgOpen");
                    m_InOutAnimator2.ResetTrigger("trgNext");
                }
            }

        }

    }

    IEnumerator WaitAnimEnd()
    {
        // Only the first animator's close animation is waited on. Without one, EndProcess runs
        // inside the StartCoroutine call itself.
        if (m_InOutAnimator != null && m_CloseAnimation)
        {
            // One frame lets the Play call take effect; the loop then waits until layer 0 leaves
            // that state, plus one more frame, before ending the window.
            yield return null;
            AnimatorStateInfo currentAnimatorState = m_InOutAnimator.GetCurrentAnimatorStateInfo(0);
            while (currentAnimatorState.fullPathHash == m_InOutAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash)
            {
                yield return null;
            }
            yield return null;
        }

        EndProcess();
    }
    /// <summary>
    /// 終了処理。
    /// </summary>
    private void EndProcess()
    {
        if (m_CurrentWindowCloseCallback != null)
        {
            m_CurrentWindowCloseCallback.Invoke();
        }

        //次に表示する画面を起こす
        if (m_NextWakeUpObject != null)
        {
            // A chained window is opened with this window's callback, which defers that callback
            // to the end of the chain; any other object is simply activated and the callback runs
            // now.
            ShareParts_ChainWindow nextWindowScript = m_NextWakeUpObject.GetComponent<ShareParts_ChainWindow>();
            if (nextWindowScript != null)
            {
                nextWindowScript.Open(m_LastCloseCallback);
            }
            else
            {
                m_NextWakeUpObject.SetActive(true);
                if (m_LastCloseCallback != null)
                {
                    m_LastCloseCallback();
                }
            }
        }
        else
        {
            if (m_LastCloseCallback != null)
            {
                m_LastCloseCallback();
            }
        }

        // Deactivating also stops coroutines on this object, including a pending auto-close.
        gameObject.SetActive(false);

        if (m_CloseAfterDestroy)
        {
            Destroy(gameObject);
        }
    }

    private void SetText(string str)
    {
        m_Text.text = str;
    }

    private IEnumerator CoAutoClose()
    {
        // If a close has already started, this call has no effect, because CloseWindow ignores
        // calls while m_isClosing is set.
        yield return new WaitForSeconds(m_AutoCloseTime);
        Close();
    }

    [UnityEngine.ContextMenu("SetScreenButton")]
    void SetScreenButton()
    {
        // Editor context-menu helper: it takes the first child Button named "ScreenButton",
        // inactive ones included, and leaves the field unchanged when none matches.
        var buttons = GetComponentsInChildren<Button>(true);
        foreach (var button in buttons)
        {
            if (button.name == "ScreenButton")
            {
                m_CloseButton = button;
                return;
            }
        }
    }

    [UnityEngine.ContextMenu("SetAnimation")]
    void SetAnimation()
    {
        // Same search, for the first child Animator whose controller is named
        // "Tutorial_popup_Template".
        var animators = GetComponentsInChildren<Animator>(true);
        foreach (var animator in animators)
        {
            if (animator.runtimeAnimatorController.name == "Tutorial_popup_Template")
            {
                m_InOutAnimator = animator;
                return;
            }
        }
    }

}
