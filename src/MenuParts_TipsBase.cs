/*
 * Shared core of the paged tips panels: it holds the tips data, one sprite per entry, the current
 * page and the button and animation wiring. SetupBase stores the data, loads sprites, picks the
 * image or text-only window from the first entry and lays out the view; subclasses then call
 * StartFadeIn and supply UpdateButton and, optionally, looping. Every arrow or side-tap press goes
 * through PushPrevButton or PushNextButton into the MovePage coroutine, which plays the out
 * animation, steps and clamps the index, refreshes the window and page dots, then plays the in
 * animation. Coroutines poll m_isFade and m_pageChanging until the animations end.
 */
using System;
using System.Collections;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class MenuParts_TipsBase : MonoBehaviour
{
	[Serializable]
	protected class PosSetting
	{
		public float m_pagePosY;
		public float m_butttonPosY;
		public float m_frameSizeY;
	}

	[SerializeField]
	protected RectTransform m_buttonRoot;

	[SerializeField]
	protected Button m_prevBtn;

	[SerializeField]
	protected CanvasGroup m_prevBtnCanvasGroup;

	[SerializeField]
	protected Button m_nextBtn;

	[SerializeField]
	protected CanvasGroup m_nextBtnCanvasGroup;

	[SerializeField]
	protected Button m_invisibleBtnL;

	[SerializeField]
	protected Image m_invisibleBtnLImage;

	[SerializeField]
	protected CanvasGroup m_invisibleBtnLCanvasGroup;

	[SerializeField]
	protected Button m_invisibleBtnR;

	[SerializeField]
	protected Image m_invisibleBtnRImage;

	[SerializeField]
	protected CanvasGroup m_invisibleBtnRCanvasGroup;

	[SerializeField]
	protected RectTransform m_frameRoot;

	[SerializeField]
	protected RectTransform m_pageRoot;

	[SerializeField]
	protected MenuParts_TipsPage m_page;

	[SerializeField]
	protected MenuParts_TipsPageChangeAnim m_pageChangeAnim;

	[SerializeField]
	protected MenuParts_TipsWindow m_imageOnWindow;

	[SerializeField]
	protected MenuParts_TipsWindow m_imageOffWindow;

	[SerializeField]
	protected PosSetting m_imageOnPos;

	[SerializeField]
	protected PosSetting m_imageOffPos;

	[SerializeField]
	protected YTweenCanvasGroupAlpha m_animAlpha;

	/// <summary>
	/// The window SetupBase chose for this data set; it keeps its earlier value when the data is
	/// empty.
	/// </summary>
	protected MenuParts_TipsWindow m_currentWindow;

	protected bool m_imageOn;
	protected bool m_pageChanging;

	/// <summary>
	/// True while the fade tween runs; the FinishEvent listener added in SetupBase clears it.
	/// </summary>
	private bool m_isFade;
	private bool m_addedListner;

	protected int m_maxPage;
	protected int m_nowTipsIndex;
	protected TipsMasterData[] m_data;
	/// <summary>
	/// Parallel to m_data: index i holds the sprite for entry i, or null when the entry has no
	/// image or neither source returns one.
	/// </summary>
	protected Sprite[] m_spriteData;

	public bool isOpen { get; protected set; }

	protected void SetButtonInteractable(bool sw)
	{
		m_prevBtn.interactable = sw;
		m_nextBtn.interactable = sw;

		m_invisibleBtnL.interactable = sw;
		m_invisibleBtnR.interactable = sw;
	}

	/// <summary>
	/// Shows or hides a button through CanvasGroup alpha and raycast blocking, leaving the object
	/// active.
	/// </summary>
	protected void SetButtonActive(CanvasGroup canvas, bool sw)
	{
		canvas.alpha = sw ? 1 : 0;
		canvas.blocksRaycasts = sw;
	}

	/// <summary>
	/// Keeps a page index in range. With m_maxPage 3 and looping, -1 becomes 2 and 3 becomes 0;
	/// without looping, -1 becomes 0 and 3 becomes 2. Values are not wrapped by modulo, so looping
	/// sends any negative index to the last page.
	/// </summary>
	protected int PageClamp(int current)
	{
		if (isLoop)
		{
			if (current < 0)
			{
				current = m_maxPage - 1;
			}
			else if (current >= m_maxPage)
			{
				current = 0;
			}
		}
		else if (current < 0)
		{
			current = 0;
		}
		else if (current >= m_maxPage)
		{
			current = m_maxPage - 1;
		}

		return current;
	}

	protected void LoadSprite()
	{
		if (m_data == null)
		{
			return;
		}

		m_spriteData = new Sprite[m_data.Length];
		for (int i = 0; i < m_data.Length; i++)
		{
			// Entries without image_url leave a null slot. Resources is tried first, then the
			// asset manager under singleassets/.
			if (!string.IsNullOrEmpty(m_data[i].image_url))
			{
				m_spriteData[i] = Resources.Load("UI/Image/Tutorial/Tips/" + m_data[i].image_url, typeof(Sprite)) as Sprite;
                if(m_spriteData[i] == null)
                {
                    m_spriteData[i] = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset("singleassets/" + m_data[i].image_url, typeof(Sprite)) as Sprite;
                }
            }
		}
	}

	protected void UnloadSprite()
	{
		m_spriteData = null;
	}

	protected void SetupBase(TipsMasterData[] data, bool isCentering)
	{
		isOpen = true;

		gameObject.SetActive(true);

		m_data			= data;
		m_nowTipsIndex	= 0;
		LoadSprite();

		// The guard adds the fade-finished listener only once, however many times the panel is set
		// up.
		if (m_animAlpha != null && !m_addedListner)
		{
			m_animAlpha.FinishEvent.AddListener(
				() =>
				{
					m_isFade = false;
				}
			);
			m_addedListner = true;
		}

		if (data != null && data.Length > 0)
		{
			m_maxPage = data.Length;

			// The first entry alone decides the layout for every page. With no image, the
			// text-only window, upper alignment and m_imageOffPos are used; otherwise the image
			// window, middle alignment and m_imageOnPos.
			if (string.IsNullOrEmpty(m_data[0].image_url))
			{
				m_currentWindow = m_imageOffWindow;
				m_imageOnWindow.gameObject.SetActive(false);

				if (isCentering)
				{
					m_currentWindow.SetTextAlignment(TextAnchor.UpperCenter);
				}
				else
				{
					m_currentWindow.SetTextAlignment(TextAnchor.UpperLeft);
				}

				m_imageOn = false;
				SetUpView(m_imageOffPos);
			}
			else
			{
				m_currentWindow = m_imageOnWindow;
				m_imageOffWindow.gameObject.SetActive(false);

				if (isCentering)
				{
					m_currentWindow.SetTextAlignment(TextAnchor.MiddleCenter);
				}
				else
				{
					m_currentWindow.SetTextAlignment(TextAnchor.MiddleLeft);
				}

				m_imageOn = true;
				SetUpView(m_imageOnPos);
			}
		}
		else
		{
			// Null or empty data hides the frame and shows no page.
			m_maxPage = 0;
			SetUpView(null);
		}
	}

	protected void SetUpView(PosSetting setting)
	{
		if (setting != null)
		{
			Vector2 pos = m_buttonRoot.anchoredPosition;
			pos.y = setting.m_butttonPosY;
			m_buttonRoot.anchoredPosition = pos;

			pos = m_pageRoot.anchoredPosition;
			pos.y = setting.m_pagePosY;
			m_pageRoot.anchoredPosition = pos;

			Vector2 size = m_frameRoot.sizeDelta;
			size.y = setting.m_frameSizeY;
			m_frameRoot.sizeDelta = size;

			m_frameRoot.gameObject.SetActive(true);
		}
		else
		{
			m_frameRoot.gameObject.SetActive(false);
		}

		// Page dots and arrows appear only for two or more pages.
		if (m_maxPage >= 2)
		{
			m_page.Setup(m_maxPage, m_nowTipsIndex);
			m_pageRoot.gameObject.SetActive(true);
			m_buttonRoot.gameObject.SetActive(true);
		}
		else
		{
			m_buttonRoot.gameObject.SetActive(false);
			m_pageRoot.gameObject.SetActive(false);
		}

		// UpdateButton runs after the buttons are enabled, so the subclass can hide arrows for the
		// current page.
		SetButtonInteractable(true);
		UpdateButton();

		if (m_maxPage > 0 && m_currentWindow != null)
		{
			m_currentWindow.Setup(m_data[m_nowTipsIndex], m_spriteData[m_nowTipsIndex]);
		}
	}

	protected abstract void UpdateButton();

	/// <summary>
	/// Restarts m_animAlpha from 0 to 1, and IsFade stays true until its FinishEvent fires. Without
	/// a tween the fade counts as finished at once, so callers waiting on IsFade do not stall.
	/// </summary>
	protected void StartFadeIn()
	{
		if (m_animAlpha != null)
		{
			m_isFade = true;

			m_animAlpha.From = 0.0f;
			m_animAlpha.To = 1.0f;
			m_animAlpha.enabled = true;
			m_animAlpha.StopTween();
			m_animAlpha.ResetTween();
		}
		else
		{
			m_isFade = false;
		}
	}

	protected void StartFadeOut()
	{
		if (m_animAlpha != null)
		{
			m_isFade = true;

			m_animAlpha.From = 1.0f;
			m_animAlpha.To = 0.0f;
			m_animAlpha.enabled = true;
			m_animAlpha.StopTween();
			m_animAlpha.ResetTween();
		}
		else
		{
			m_isFade = false;
		}
	}

	protected bool IsFade()
	{
		return m_isFade;
	}

	protected void SetUpCurrentPage()
	{
		if (m_maxPage > 0 && m_currentWindow != null)
		{
			m_currentWindow.Setup(m_data[m_nowTipsIndex], m_spriteData[m_nowTipsIndex]);
		}
	}

	/// <summary>
	/// Subclasses return true to wrap around at either end in PageClamp.
	/// </summary>
	protected virtual bool isLoop { get { return false; } }

	private void OnDisable()
	{
		// Deactivation stops any running page-change coroutine, so its flag is cleared here.
		m_pageChanging = false;
	}

	/// <summary>
	/// The visible arrows and the invisible side areas route to the same Push methods, which
	/// subclasses can override to close the panel instead of paging.
	/// </summary>
	protected virtual void Awake()
	{
		m_prevBtn.onClick.AddListener(
			() =>
			{
				PushPrevButton();
			}
		);

		m_nextBtn.onClick.AddListener(
			() =>
			{
				PushNextButton();
			}
		);

		m_invisibleBtnL.onClick.AddListener(
			() =>
			{
				PushPrevButton();
			}
		);

		m_invisibleBtnR.onClick.AddListener(
			() =>
			{
				PushNextButton();
			}
		);
	}

	protected virtual void MoveNext()
	{
		StartCoroutine(MovePage(MenuParts_TipsPageChangeAnim.AnimKind.OutToLeft, MenuParts_TipsPageChangeAnim.AnimKind.InFromRight, 1));
	}

	protected virtual void MovePrev()
	{
		StartCoroutine(MovePage(MenuParts_TipsPageChangeAnim.AnimKind.OutToRight, MenuParts_TipsPageChangeAnim.AnimKind.InFromLeft, -1));
	}

	protected virtual IEnumerator MovePage(MenuParts_TipsPageChangeAnim.AnimKind outAnim, MenuParts_TipsPageChangeAnim.AnimKind inAnim, int addPage)
	{
		// A press during a running change is ignored, so presses cannot stack steps.
		if (m_pageChanging)
		{
			yield break;
		}

		m_pageChanging = true;
		SetButtonInteractable(false);

		m_pageChangeAnim.StartAnim(outAnim);
		while (m_pageChangeAnim.IsAnimation())
		{
			yield return null;
		}

		// The index changes between the two animations. For example, when looping over 3 pages
		// from index 2, +1 gives 3, which is clamped to 0.
		m_nowTipsIndex += addPage;
		m_nowTipsIndex = PageClamp(m_nowTipsIndex);
		SetUpCurrentPage();
		m_page.ChangePage(m_nowTipsIndex);
		UpdateButton();

		m_pageChangeAnim.StartAnim(inAnim);
		while (m_pageChangeAnim.IsAnimation())
		{
			yield return null;
		}

		SetButtonInteractable(true);
		m_pageChanging = false;
	}

	protected virtual void PushPrevButton()
	{
		MovePrev();
	}

	protected virtual void PushNextButton()
	{
		MoveNext();
	}

	protected virtual void PushInvisibleButton()
	{
		MoveNext();
	}
}
