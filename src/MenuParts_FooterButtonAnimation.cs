/*
 * Drives a footer button's Animator by state name: a press plays Push, a release plays Release,
 * and SetCurrent plays Current or NotCurrent. Each play first resets the Animator to Idle inside a
 * coroutine. Pointer enter and exit track whether the pointer is still over the button, and Update
 * polls for the mouse release. After a release outside the button, NotCurrent is played once
 * Release ends, unless the footer reports this button as current. Setup must be called before any
 * pointer event, because m_button is read on press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Common;
using Scramble.Game.Sound;
using System;
using System.Collections;
using System.Collections.Generic;


public class MenuParts_FooterButtonAnimation : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerEnterHandler
{
	private const string ANIM_IDLE = "Idle";
    private const string ANIM_PUSH = "Push";
    private const string ANIM_RELEASE = "Release";
    private const string ANIM_CURRENT = "Current";
    private const string ANIM_NOT_CURRENT = "NotCurrent";
    [SerializeField]
    private Animator m_anim;
	[SerializeField]
	private GameObject[] m_actives;

    private Menu_Footer.eButton m_btnCode;
    private Button m_button;
    private bool m_isDown;
    private bool m_isEnter;

    public void Setup(Menu_Footer.eButton btnCode, Button button)
    {
        m_btnCode = btnCode;
        m_button = button;
	}

	public void SetCurrent( bool isCurrent ) 
	{
		Play(isCurrent ? ANIM_CURRENT : ANIM_NOT_CURRENT);
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press on a non-interactable button plays nothing and leaves m_isDown false, so the
        // next release is ignored.
        if (!m_button.IsInteractable())
        {
            return;
        }

        Play(ANIM_PUSH);

        m_isDown = true;
        m_isEnter = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        m_isEnter = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_isEnter = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0) && m_isDown)
        {
            // If the button became non-interactable during the press, m_isDown stays true, so the
            // next mouse release tries again.
            if (!m_button.IsInteractable())
            {
                return;
            }

            Action onEnded = null;
            // Only a release outside the button gets a callback. It runs after Release ends, so
            // the highlight drops only for a button that is not the footer's current one.
            if (!m_isEnter)
            {
                onEnded = () =>
                {
                    if (m_btnCode != Menu_Footer.Instance.GetCurrentButton())
                    {
                        SetCurrent(false);
                    }
                };
            }

            Play(ANIM_RELEASE, onEnded);

            m_isDown = false;
            m_isEnter = false;
        }
    }

	public bool IsPlaying()
	{
		// Current and NotCurrent count as resting states and never as playing. Any other state on
		// layer 0 is playing while it is active and its normalizedTime is below 1, so the wait for
		// Release ends when the clip finishes or the Animator moves on.
		var info = m_anim.GetCurrentAnimatorStateInfo(0);

		string[] names = {ANIM_CURRENT, ANIM_NOT_CURRENT};
		foreach (var name in names)
		{
			if (info.IsName(name))
			{
				return false;
			}
		}

		return gameObject.GetActive() && (info.normalizedTime < 1.0f);
	}

	void Play( string state, Action onEnded = null)
	{
		// When GetActive() is false, no coroutine starts, so nothing plays and onEnded is never
		// called.
		if (gameObject.GetActive())
		{
			StartCoroutine(PlayInner(state, onEnded));
		}
	}

	IEnumerator PlayInner(string state, Action onEnded = null)
	{
		//アニメーションのリセット ※初期状態に戻してアニメさせる
		m_anim.StopPlayback();				
		// Turning the Animator off and on and then forcing Idle for one frame means the next state
		// always starts from its beginning, even if it is already playing.
		m_anim.enabled = false;				
		m_anim.enabled = true;				
		m_anim.Play(ANIM_IDLE);				
		yield return null;					

		//アニメーションを再生
		m_anim.Play (state);				

        // アニメーション終了タイミング検知とコールバック
        if (onEnded != null)
        {
            // The loop checks IsPlaying once per frame before firing the callback.
            while (IsPlaying())
            {
                yield return null;
            }
            onEnded();
        }
	}
}
