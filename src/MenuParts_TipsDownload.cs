/*
 * Tips panel shown during loading, optionally with a download gauge. Pages loop and advance by
 * themselves every tips_change_time seconds, and any page change, manual or automatic, resets the
 * timer. Deactive fades the panel out, stops the auto-advance and deactivates the panel.
 */
using System.Collections;
using System.Globalization;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

public class MenuParts_TipsDownload : MenuParts_TipsBase
{
	[SerializeField]
	private MenuParts_DownloadGauge	m_gauge = null;

	[SerializeField]
	private RectTransform m_dlGaugeRoot;

	[SerializeField]
	private RectTransform m_nowLoadingRoot;

	[SerializeField]
	private float m_nowLoadingPosY;

	[SerializeField]
	private float m_nowLoadingPosY_DL;

	private Coroutine		m_coroutine;

	private float			m_nowDispTime;
	private float			m_changeTime = 10;

	private bool			m_isDownload;

	public MenuParts_DownloadGauge gauge
	{
		get { return m_gauge; }
	}

	public GameObject nowLoading
	{
		get { return m_nowLoadingRoot.gameObject; }
	}

	public void Setup(TipsMasterData[] data, bool download)
	{
		// The download flag doubles as SetupBase's centering argument, so download tips get
		// centered text.
		SetupBase(data, download);

		m_nowDispTime = 0;

		ConstantMasterList masterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData) as ConstantMasterList;
		ConstantMasterData constantData = masterList.Search("tips_change_time") as ConstantMasterData;
		// Parsed with the invariant culture, so a decimal value reads the same under every device
		// locale.
		m_changeTime = float.Parse(constantData.value, CultureInfo.InvariantCulture);

		m_isDownload = download;
		// Only the download layout moves the now-loading label, to m_nowLoadingPosY_DL, and shows
		// the gauge.
		if (download)
		{
			m_gauge.Setup();

			//位置調整
			Vector2 pos = m_nowLoadingRoot.anchoredPosition;
			pos.y = m_nowLoadingPosY_DL;
			m_nowLoadingRoot.anchoredPosition = pos;

			m_gauge.gameObject.SetActive(true);
		}
		else
		{
			m_gauge.gameObject.SetActive(false);
		}

		if (m_maxPage >= 2)
		{
			m_coroutine = StartCoroutine(AutoPageChange());
		}

		StartFadeIn();
	}

	public IEnumerator Deactive()
	{
		if (!isOpen)
		{
			yield break;
		}

		SetButtonInteractable(false);
		if (m_isDownload)
		{
			yield return new WaitForSeconds(0.1f);
		}

		StartFadeOut();

		while (IsFade())
		{
			yield return null;
		}

		m_currentWindow.Close();
		UnloadSprite();

		if (m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
		}

		isOpen = false;
		gameObject.SetActive(false);
	}

	private IEnumerator AutoPageChange()
	{
		while (true)
		{
			// With a change time of 10, the page advances once more than 10 seconds of frame time
			// have passed since the last change; MoveNext then sets the timer back to 0.
			while (m_nowDispTime <= m_changeTime)
			{
				m_nowDispTime += Time.deltaTime;
				yield return null;
			}

			MoveNext();
		}
	}

	protected override bool isLoop { get { return true; } }

	/// <summary>
	/// Pages loop, so with two or more pages both arrows and both tap areas stay usable on every
	/// page.
	/// </summary>
	protected override void UpdateButton()
	{
		if (m_maxPage >= 2)
		{
			SetButtonActive(m_prevBtnCanvasGroup, true);
			SetButtonActive(m_nextBtnCanvasGroup, true);

			m_invisibleBtnL.interactable = true;
			m_invisibleBtnR.interactable = true;
		}
		else
		{
			SetButtonActive(m_prevBtnCanvasGroup, false);
			SetButtonActive(m_nextBtnCanvasGroup, false);

			m_invisibleBtnL.interactable = false;
			m_invisibleBtnR.interactable = false;
		}
	}

	protected override void MovePrev()
	{
		base.MovePrev();

		m_nowDispTime = 0;
	}

	protected override void MoveNext()
	{
		base.MoveNext();

		m_nowDispTime = 0;
	}
}
