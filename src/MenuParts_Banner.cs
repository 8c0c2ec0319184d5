/*
 * Shows one banner's text and image and turns a tap on it into the banner's link action. Load
 * takes a PageData, Start hooks the Button click, and OnPushDown, OnPushUp and Update time each
 * press so that a long press or a horizontal drag is not taken as a tap. The static OnClickBanner
 * matches link_function by substring: web view, browser confirmation, event page, or otherwise a
 * scene name. It takes a host MonoBehaviour, which runs the web view coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.AB;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Master;
using Scramble.Game.Event;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

public class MenuParts_Banner : FingerChasePage
{
	public class PageData : PageDataBase
	{
		public BannerData bannerData;
		public bool isRecommend;
		public float clickMargin;
		public float longPushBtnTimeSec;
		public Action<Dictionary<string, object>> sameSceneCallback;
	}

	[SerializeField] Image m_bannerImage;
	[SerializeField] Text m_bannerText;

	PageData m_nowPageData;

	public PageData NowPageData {
		get { return m_nowPageData; }
	}

	bool m_isLongPush;
	bool m_isPushDown;
	float m_progressTimeSec;

	void Start()
	{
		Button btn = GetComponent<Button> ();
		if (btn != null) {
			btn.onClick.AddListener (OnclickButton);
		}
	}

	protected override IEnumerator Load(PageDataBase data)
	{
		// The cast yields null for any other PageDataBase type, and the next line would then throw
		// NullReferenceException.
		m_nowPageData = data as PageData;

		m_bannerText.text = NowPageData.bannerData.display_text;

		var imageUrl = NowPageData.isRecommend ? NowPageData.bannerData.recommend_image_url : NowPageData.bannerData.image_url;

		// The sprite is fetched synchronously under the "singleassets/" prefix. The result is null
		// if the asset is not a Sprite.
		m_bannerImage.sprite = AssetManager.Instance.GetAsset ("singleassets/" + imageUrl, typeof(Sprite)) as Sprite;

		yield return null;
	}

	void OnclickButton()
	{
		// A click that ends a long press is swallowed. The flag is cleared only at the next
		// OnPushDown.
		if (m_isLongPush)
		{
			return;
		}

		// Squared values make the check ignore direction. For example, with clickMargin 10 and a
		// horizontal offset of -12, 144 > 100, so the release counts as a drag and not a tap.
		if (GetMovedOffsetHorizon() * GetMovedOffsetHorizon() > NowPageData.clickMargin * NowPageData.clickMargin)
		{
			m_isLongPush = false;
			return;
		}

		OnClickBanner (NowPageData.bannerData, this, NowPageData.sameSceneCallback);
	}

	void Update()
	{
		// Local y is pinned to 0 every frame, so the page can only move horizontally.
		if (this.gameObject.activeSelf)
		{
			var pos = transform.localPosition;
			pos.y = 0f;
			transform.localPosition = pos;
		}

		if (m_isPushDown && !m_isLongPush) {

			m_progressTimeSec += Time.deltaTime;
			// The comparison is strict: with longPushBtnTimeSec 0.5 the press becomes long once
			// more than 0.5 s have built up. After that, the time stops adding up until the next
			// press.
			if (m_nowPageData.longPushBtnTimeSec < m_progressTimeSec) {
				m_isLongPush = true;
			}
		}


	}

	public void OnPushDown()
	{
		m_isPushDown = true;
		m_isLongPush = false;
		m_progressTimeSec = 0.0f;
	}

	public void OnPushUp()
	{
		m_isPushDown = false;
	}

	public static void OnClickBanner(BannerData bannerData, MonoBehaviour host, Action<Dictionary<string, object>> sameSceneCallback)
	{
		var data = bannerData;
		string linkFunction = data.link_function;
		// An empty link_function does nothing and plays no sound; a null one throws.
		if (linkFunction.Length == 0) {
			return;
		}
		SoundSystem.instance.Play (SoundNameList.GetResource (SoundNameList.SE.DECIDE), null, 0.0f);

		// The substring checks run in order, so a value containing "WebView" never reaches the
		// later branches.
		if (linkFunction.Contains ("WebView"))
		{
			host.StartCoroutine (ViewWebView (data.parameter_name, data.parameter_value));
		}
		else if (linkFunction.Contains ("Browser"))
		{
			ViewBrowser (data.parameter_value);
		}
		else if(linkFunction.Contains ("EventPage"))
		{
			int eventPageId = 0;
			// The id is parsed only under the name "eventPageId". int.Parse throws on non-numeric
			// text, and an id of 0 sets up no event page.
			if (data.parameter_name == "eventPageId") {
				eventPageId = int.Parse (data.parameter_value);
			}
			if (eventPageId != 0) {
				EventPageManager.Instance.Setup (eventPageId);
			}

		}
		else
		{
			// Any other link_function is taken as a scene name. The parameter is stored under
			// parameter_name, or under "parameter" when only a value is given.
			var moveParam =  new Dictionary<string, object>();
			if (data.parameter_name != null && data.parameter_name.Length > 0)
			{
				moveParam[data.parameter_name] = data.parameter_value;
			}
			else if (data.parameter_value != null && data.parameter_value.Length > 0)
			{
				moveParam["parameter"] = data.parameter_value;
			}

			// If that scene is already active, the callback gets the parameters instead of a
			// reload. With a null callback nothing happens.
			if (SceneChanger.Instance.NowActiveScene == linkFunction)
			{
				if (sameSceneCallback != null)
				{
					sameSceneCallback(moveParam);
				}
			}
			else
			{
				SceneChanger.Instance.Change(linkFunction, moveParam);
			}
		}
	}

	private static IEnumerator ViewWebView(string urlId, string url)
	{
		// If a window is already open, the call returns before Setup, so the open page is left as
		// it is.
		if (WebViewWindow.Instance.m_isOpenWindow)
		{
			yield break;
		}
		WebViewWindow.Instance.Setup();

		// Max is the fallback when urlId is not the exact name of an eUrlId member. Enum.IsDefined
		// throws ArgumentNullException for a null urlId.
		var urlIdEnum = WebViewWindow.eUrlId.Max;
		if (Enum.IsDefined (typeof(WebViewWindow.eUrlId), urlId))
		{
			urlIdEnum = (WebViewWindow.eUrlId)Enum.Parse(typeof(WebViewWindow.eUrlId), urlId);
		}

		// An empty url selects the overload without a url argument; a null url throws here.
		if (url.Length > 0)
		{
			yield return WebViewWindow.Instance.VisibleWindow(urlIdEnum, url, null);
		}
		else {
			yield return WebViewWindow.Instance.VisibleWindow(urlIdEnum, null);
		}
	}

	private static void ViewBrowser(string url)
	{
		// The browser is reached only through a confirmation dialog.
		ScrambleDialogUtil.ShowDialog_BrowserConfirmation(url);
	}
}
