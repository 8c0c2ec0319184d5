/*
 * Tutorial tips panel that closes from its last page instead of looping. One Setup shows a next
 * hint and no buttons. The other shows two labeled buttons; pressing one records it in tipsResult
 * and queues its callback. Deactive fades out, clears the window and sprites, hides the panel and
 * then runs the queued callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Scramble.Game.Master;
using System;
using Scramble.Game.Common;

public class MenuParts_TipsTutorial : MenuParts_TipsBase
{
	public enum CloseResult
	{
		None,
		LeftTap,
		RightTap,
	}

	[SerializeField]
	private MenuParts_ButtonSwitch	m_leftButton		= null;
	[SerializeField]
	private Text[]					m_leftButtonText	= null;
	[SerializeField]
	private MenuParts_ButtonSwitch	m_rightButton		= null;
	[SerializeField]
	private Text[]					m_rightButtonText	= null;

	[SerializeField]
	private GameObject				m_nextText			= null;

	private Action					m_leftButtonCallback;
	private Action					m_rightButtonCallback;
	private Action					m_resultCallback;

	public CloseResult tipsResult { get; private set; }

	public void Setup(TipsMasterData[] data)
	{
		SetupBase(data, false);

		// Clearing the callbacks keeps an action from an earlier two-button setup from running
		// when this panel closes.
		m_leftButtonCallback	= null;
		m_rightButtonCallback	= null;
		m_resultCallback		= null;

		m_leftButton.gameObject.SetActive(false);
		m_rightButton.gameObject.SetActive(false);
		m_nextText.SetActive(true);
		StartFadeIn();
	}

	public void Setup(	TipsMasterData[] data,
						string leftButtonText, Action leftButtonCallback,
						string rightButtonText, Action rightButtonCallback)
	{
		SetupBase(data, false);

		// Every Text in each label array gets the same string.
		for (int i = 0; i < m_leftButtonText.Length; i++)
		{
			m_leftButtonText[i].text = leftButtonText;
		}

		for (int i = 0; i < m_rightButtonText.Length; i++)
		{
			m_rightButtonText[i].text = rightButtonText;
		}

		m_leftButtonCallback	= leftButtonCallback;
		m_rightButtonCallback	= rightButtonCallback;

		m_leftButton.SetOnListener(LeftButtonCallback);
		m_rightButton.SetOnListener(RightButtonCallback);

		m_leftButton.gameObject.SetActive(true);
		m_rightButton.gameObject.SetActive(true);
		m_nextText.SetActive(false);
		StartFadeIn();
	}

	private void LeftButtonCallback()
	{
		tipsResult = CloseResult.LeftTap;
		m_resultCallback = m_leftButtonCallback;
		StartCoroutine(Deactive());
	}

	private void RightButtonCallback()
	{
		tipsResult = CloseResult.RightTap;
		m_resultCallback = m_rightButtonCallback;
		StartCoroutine(Deactive());
	}

	public IEnumerator Deactive()
	{
		if (!isOpen)
		{
			yield break;
		}

		SetButtonInteractable(false);
		StartFadeOut();

		while (IsFade())
		{
			yield return null;
		}

		if (m_currentWindow != null)
		{
			m_currentWindow.Close();
		}
		UnloadSprite();

		isOpen = false;
		gameObject.SetActive(false);

		// The callback runs last, after the panel is hidden and isOpen is false.
		if (m_resultCallback != null)
		{
			m_resultCallback();
		}
	}

	protected override void UpdateButton()
	{
		if (m_maxPage >= 2)
		{
			// On the first page the previous arrow is hidden and the left tap area lets clicks
			// through. On the last page the next arrow is hidden, but the right tap area keeps
			// blocking raycasts, so a tap there reaches PushNextButton, which closes the panel.
			if (m_nowTipsIndex == 0)
			{
				SetButtonActive(m_prevBtnCanvasGroup, false);
				SetButtonActive(m_nextBtnCanvasGroup, true);

				m_invisibleBtnLCanvasGroup.blocksRaycasts = false;
				m_invisibleBtnRCanvasGroup.blocksRaycasts = true;
			}
			else if (m_nowTipsIndex == m_maxPage - 1)
			{
				SetButtonActive(m_prevBtnCanvasGroup, true);
				SetButtonActive(m_nextBtnCanvasGroup, false);

				m_invisibleBtnLCanvasGroup.blocksRaycasts = true;
				m_invisibleBtnRCanvasGroup.blocksRaycasts = true;
			}
			else
			{
				SetButtonActive(m_prevBtnCanvasGroup, true);
				SetButtonActive(m_nextBtnCanvasGroup, true);

				m_invisibleBtnLCanvasGroup.blocksRaycasts = true;
				m_invisibleBtnRCanvasGroup.blocksRaycasts = true;
			}
		}
		else
		{
			// A single page shows no arrows, yet both tap areas keep blocking raycasts, and a
			// press on either side closes the panel through the Push overrides.
			SetButtonActive(m_prevBtnCanvasGroup, false);
			SetButtonActive(m_nextBtnCanvasGroup, false);

			m_invisibleBtnLCanvasGroup.blocksRaycasts = true;
			m_invisibleBtnRCanvasGroup.blocksRaycasts = true;
		}
	}

	protected override void PushPrevButton()
	{
		// With zero or one page there is nothing to go back to, so the left side closes the panel.
		if (m_maxPage <= 1)
		{
			StartCoroutine(Deactive());
			return;
		}
		MovePrev();
	}

	protected override void PushNextButton()
	{
		// On the last page, next closes the panel instead of paging; with one page, the last page
		// is page 0.
		if (m_nowTipsIndex == m_maxPage - 1)
		{
			StartCoroutine(Deactive());
			return;
		}
		MoveNext();
	}
}
