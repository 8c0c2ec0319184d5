/*
 * Drives two message boxes, one for info and one with a character image, and keeps at most one of
 * them current. Opening places the box at one of three anchor positions and fades its CanvasGroup
 * in through a coroutine wrapping a DOTween tween. Tapping is enabled only when that fade
 * completes. Closing fades the box out or hides it at once. The running coroutine and tweener are
 * kept in fields so the previous fade is stopped before any new one starts. A tap mask is shown
 * only when a tap callback was given, and OnTapMask forwards taps to that callback while tapping
 * is enabled.
 */
using UnityEngine;

using System;
using Scramble.Lib;
using DG.Tweening;
using Scramble.Lib.File;
using Scramble.Lib.Util;
using Scramble.Lib.CRIWrapper;
using Scramble.Game.Master;
using static OptionSettings;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

public class MessageManager : MonoBehaviour
{
    /// <summary>
    /// Full fade duration in seconds; a fade starting part-way is shortened in proportion to the
    /// alpha still to cover.
    /// </summary>
    private const float FADE_TIME = 0.3f;

    [SerializeField]
    private MessageController m_messageCharacter;

    [SerializeField]
    private MessageController m_messageInfo;

    [SerializeField]
    private GameObject m_goTapMask;

    [SerializeField]
    private RectTransform m_upMessageTransform;

    [SerializeField]
    private RectTransform m_centerMessageTransform;

    [SerializeField]
    private RectTransform m_downMessageTransform;

    /// <summary>
    /// Box currently in use; null until the first open, and both close methods do nothing while it
    /// is null.
    /// </summary>
    private MessageController m_currentMessage;

    private Action m_tapCallback;

    /// <summary>
    /// Set true only at the end of OpenFade and cleared by either close path, so taps during a fade
    /// are ignored.
    /// </summary>
    private bool m_tapEnable;

    private Coroutine m_fadeCoroutine;

    private Tweener m_fadeTweener;

    public void OpenInfoMessage(string dispName, string info, MessagePosition messagePos, Action tapCallback = null)
    {
        OpenMessage(m_messageInfo, dispName, info, 0, messagePos, tapCallback);
    }

    public void OpenCharacterMessage(string dispName, string info, int imageID, MessagePosition messagePos, Action tapCallback = null)
    {
        OpenMessage(m_messageCharacter, dispName, info, imageID, messagePos, tapCallback);
    }

    private void OpenMessage(
        MessageController message,
        string name,
        string info,
        int imageID,
        MessagePosition messagePos,
        Action tapCallback = null)
    {
        // Switching between the info and character boxes hides the old one at once, so only one
        // box is shown at a time.
        if (m_currentMessage != message)
        {
            CloseMessageImmediate();
        }
        m_currentMessage = message;
        m_currentMessage.TextName.text = name;
        m_currentMessage.TextInfo.text = info;

        m_currentMessage.SetCharacterImage(imageID);

        RectTransform msgTrans = message.GetComponent<RectTransform>();
        switch (messagePos)
        {
            case MessagePosition.up:
                {
                    msgTrans.localPosition = m_upMessageTransform.localPosition;
                    break;
                }
            case MessagePosition.center:
                {
                    msgTrans.localPosition = m_centerMessageTransform.localPosition;
                    break;
                }
            case MessagePosition.down:
                {
                    msgTrans.localPosition = m_downMessageTransform.localPosition;
                    break;
                }
        }

        // If the box is already open, only its text, image and position change and no fade
        // restarts, so repeated calls while shown do not flicker.
        if (message.IsOpen == false)
        {
            if (m_fadeCoroutine != null)
            {
                StopCoroutine(m_fadeCoroutine);
            }
            if (m_fadeTweener != null)
            {
                m_fadeTweener.Kill();
                m_fadeTweener = null;
            }
            m_fadeCoroutine = StartCoroutine(OpenFade());
        }

        m_tapCallback = tapCallback;
        if (m_tapCallback != null)
        {
            OpenTapMask();
        }
        else
        {
            CloseTapMask();
        }
    }

    private System.Collections.IEnumerator OpenFade()
    {
        m_currentMessage.ArrowCursor.SetActive(false);
        m_currentMessage.gameObject.SetActive(true);
        m_currentMessage.IsOpen = true;

        // From alpha 0.4 the fade lasts (1 - 0.4) * 0.3 = 0.18 s, so an open that interrupts a
        // fade-out continues from the current alpha.
        float time = (1.0f - m_currentMessage.MyCanvasGroup.alpha) * FADE_TIME;
        m_fadeTweener = m_currentMessage.MyCanvasGroup.DOFade(1.0f, time);
        // Polls each frame until the tween stops. The tween is then killed and the field cleared,
        // so a later stop does not touch a finished tween.
        while (m_fadeTweener.IsPlaying())
        {
            yield return null;
        }
        m_fadeTweener.Kill();
        m_fadeTweener = null;
        m_tapEnable = true;
        m_currentMessage.ArrowCursor.SetActive(true);
    }

    public void CloseMessage()
    {
        if (m_currentMessage != null)
        {
            if (m_fadeCoroutine != null)
            {
                StopCoroutine(m_fadeCoroutine);
            }
            if (m_fadeTweener != null)
            {
                m_fadeTweener.Kill();
                m_fadeTweener = null;
            }
            m_fadeCoroutine = StartCoroutine(CloseFade());
        }
    }

    public void CloseMessageImmediate()
    {
        if (m_currentMessage != null)
        {
            if (m_fadeCoroutine != null)
            {
                StopCoroutine(m_fadeCoroutine);
            }
            if (m_fadeTweener != null)
            {
                m_fadeTweener.Kill();
                m_fadeTweener = null;
            }
            m_currentMessage.ArrowCursor.SetActive(false);
            m_currentMessage.gameObject.SetActive(false);
            m_currentMessage.IsOpen = false;

            m_tapEnable = false;
            m_tapCallback = null;

            CloseTapMask();
        }
    }

    private System.Collections.IEnumerator CloseFade()
    {
        m_currentMessage.ArrowCursor.SetActive(false);
        // IsOpen is cleared at the start, so an OpenMessage arriving during the fade-out treats
        // the box as closed and fades it back in from its current alpha.
        m_currentMessage.IsOpen = false;

        m_tapEnable = false;

        // A box at alpha 1 fades out over the full 0.3 s; one at 0.5 takes 0.15 s.
        float time = m_currentMessage.MyCanvasGroup.alpha * FADE_TIME;
        m_fadeTweener = m_currentMessage.MyCanvasGroup.DOFade(0.0f, time);
        while (m_fadeTweener.IsPlaying())
        {
            yield return null;
        }
        m_fadeTweener.Kill();
        m_fadeTweener = null;
        m_currentMessage.gameObject.SetActive(false);

        // The callback is dropped only after the fade ends, but taps were already disabled at its
        // start.
        m_tapCallback = null;
        CloseTapMask();
    }

    public void OpenTapMask()
    {
        m_goTapMask.SetActive(true);
    }

    public void CloseTapMask()
    {
        m_goTapMask.SetActive(false);
    }

    /// <summary>
    /// Called from the tap mask; ignored until a fade-in has finished, and again once any close has
    /// begun.
    /// </summary>
    public void OnTapMask()
    {
        if (!m_tapEnable)
        {
            return;
        }

        if (m_tapCallback != null)
        {
            m_tapCallback();
        }
    }
}
