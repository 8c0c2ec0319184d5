#define _AFTER_201812_SYSTEM_VERSION_

using System.Collections;
using CommonLib.UI.UGUILibrary;
using DG.Tweening;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Common;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;
using UnityEngine;
using UnityEngine.UI;

public class Menu_CommonDialog : AbstractDialog
{
	[SerializeField]
	private GameObject m_dialogObject;

	[SerializeField]
	private Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonBack;

	[SerializeField]
	private Image m_image;

	public static Menu_CommonDialog CreateInstance
	{
		get
		{
			return ScrambleDialogUtil.ShowDialog_Menu_CommonDialog();
		}
	}

	public bool isPossibleToClose
	{
		get;
		private set;
	}
	
	public bool isActive{ get { return gameObject.activeSelf; } }

	void Awake()
	{
		m_dialogObject.SetActive(true);
	}

	public void SetTitle(string text)
	{
		m_titleText.text	= ((text != null) ? text : string.Empty);
	}

	public void SetImage(Sprite sprite)
    {
		m_image.gameObject.SetActive(sprite != null);
        m_image.sprite      = sprite;
		m_image.SetNativeSize();
	}

	public void SetYesAsFirstSibling()
    {
        m_buttonYes.transform.SetAsFirstSibling();
    }

	public void SetNoAsFirstSibling()
    {
        m_buttonNo.transform.SetAsFirstSibling();
    }

	public override void CloseSelf()
	{
		this.isPossibleToClose	= false;
        m_image.sprite          = null;
		base.CloseSelf();
	}

	public void ForceClose()
	{
		if (m_buttonNo.gameObject.activeSelf)
		{
			m_buttonNo.GetButton().onClick.Invoke();
		}
		else if (m_buttonCancel.gameObject.activeSelf)
		{
			m_buttonCancel.GetButton().onClick.Invoke();
		}
		else if (m_buttonReturn.gameObject.activeSelf)
		{
			m_buttonReturn.GetButton().onClick.Invoke();
		}
	}

	public override AbstractDialog Setup_Cancel(string text, System.Action<AbstractDialog> onClickCallback, TextAnchor anchor = TextAnchor.MiddleCenter)
	{
		base.Setup_Cancel(text, onClickCallback, anchor);
		this.isPossibleToClose	= true;
		return this;
	}

	public override AbstractDialog Setup_Return(string text, System.Action<AbstractDialog> onClickCallback, TextAnchor anchor = TextAnchor.MiddleCenter, string title = "")
	{
		base.Setup_Return(text, onClickCallback, anchor, title);
		this.isPossibleToClose	= true;
		return this;
	}

	public override AbstractDialog Setup_YesNo(string text, System.Action<int, AbstractDialog> onClickCallback, TextAnchor anchor = TextAnchor.MiddleCenter, string title = "")
	{
		base.Setup_YesNo(text, onClickCallback, anchor, title);
		this.isPossibleToClose	= false;
		return this;
	}

	// 戻る
	public AbstractDialog Setup_Back(string text, System.Action<AbstractDialog> onClickCallback, TextAnchor anchor = TextAnchor.MiddleCenter)
	{
		SetupBase(text, anchor);
		m_buttonBack.gameObject.SetActive(true);
		m_buttonBack.SetOnListener(() => { onClickCallback.Invoke(this); });
		return this;
	}

	protected override AbstractDialog SetupBase(string text, TextAnchor anchor, string title = "")
	{
		base.SetupBase(text, anchor, title);
		SetImage(null);
		SetTitle(null);

		return this;
	}
}

public class Menu_Downloading : MonoBehaviour
{
	[SerializeField]
	private MenuParts_DownloadGauge m_gauge;

	[SerializeField]
	private GameObject[] m_bg;

	public MenuParts_DownloadGauge gauge { get { return m_gauge; } }

	public void Setup(bool visibleBg = true)
	{
		gameObject.SetActive(true);

		for (int i=0; i<m_bg.Length; ++i)
		{
			m_bg[i].SetActive(visibleBg);
		}

		m_gauge.Setup();
	}

	public IEnumerator Deactive()
	{
		gameObject.SetActive(false);
		yield return null;
	}
}


public class Menu_ErrorDialog : AbstractDialog
{
	[SerializeField]
	private Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonClose;

	[SerializeField]
	private Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonSite;

	[SerializeField]
	private Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonQuestionary;

	[SerializeField]
	private Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonApplicionUpdate;

	[SerializeField]
	private Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonText1;

	[SerializeField]
	private Text m_textButton1;

	[SerializeField]
	private Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonText2;

	[SerializeField]
	private Text m_textButton2;

	[SerializeField]
	private GameObject m_popup;

	[SerializeField]
	private Text m_closeText;

	private System.Action m_callback = null;

	public static string[] NotShow_ErrorCodes = {
		"E10012",
		"E21230",
		"E21236",
		"E21232"
	};

	public static string GetErrorDialogText(string pMessage, string pErrorCode)
    {
		bool IsErrorCodeMatch = false;

		if (pMessage == string.Empty)
		{
			pMessage = "不正なエラーが発生しました。";
		}

        foreach (string code in NotShow_ErrorCodes)
		{
			// 一致していれば非表示フラグ
			if (code.Equals(pErrorCode))
			{
				IsErrorCodeMatch = true;
				break;
			}
		}

		if (IsErrorCodeMatch == false)
		{
			return pMessage + "\n\nエラーコード：" + pErrorCode;
		}
		else
		{
			return pMessage;
		}
	}

	public static Menu_ErrorDialog CreateInstance
	{
		get
		{
			return ScrambleDialogUtil.ShowDialog_Menu_ErrorDialog();
		}
	}

	public void SetCallback(System.Action callback)
	{
		this.m_callback	= callback;
	}

	public IEnumerator Setup_Retry()
	{
		string text		= "サーバとの通信に失敗しました。\n通信環境の良いところで通信を行ってください。\n\nリトライしますか？";
		
		m_closeText.text = "閉じる";

		int selectNo	= -1;
		this.Setup_YesNo(text, (no, dlg) =>
		{
			selectNo		= no;
			this.OnClose(null);
		});

		this.OnCloseCompleteCallback	= () =>
		{
			if (selectNo == 1)
			{
				Norberex.BaseSystem.Http.HttpManager.Instance.Retry();
			}
			else if (selectNo == 0)
			{
				this.GotoEntryPoint();
			}
		};

		levelloadclear = false;
		yield break;
	}

	public IEnumerator Setup_Login(string errorCode, string message)
	{
		string text = GetErrorDialogText(message, errorCode);

		m_closeText.text = "閉じる";
		levelloadclear = false;

		OnClickAndroidBackKey	= () => { OnClose(); };

		this.Setup_Return(text, (dlg) => { OnClickAndroidBackKey(); });
		this.OnCloseCompleteCallback	= () => { this.GotoEntryPoint(); };

		yield break;
	}

	public IEnumerator Setup_ChangeDate()
	{
		string text		= "日付が変わりました。\n10秒経過で自動再ログインを行います。";
		string title	= "日付更新";

		m_closeText.text = "閉じる";

		bool isClose	= false;
		this.Setup_Return(text, (dlg) => { isClose=true; }, TextAnchor.MiddleCenter, title);

		while (isClose == false)
		{
			yield return null;
		}

		this.GotoEntryPoint("Home");
		OnClose();
	}

	public IEnumerator Setup_Maintenance(ErrorHnaderResponse data)
	{
		int selectNo	= -1;
		string title	= "メンテナンス";

		m_closeText.text = "閉じる";

		string linkUrl1 = (data.link_url1 != null && data.link_url1 != string.Empty) ? data.link_url1 : string.Empty;
		string linkText1 = (data.link_text1 != null && data.link_text1 != string.Empty) ? data.link_text1 : string.Empty;
		string linkUrl2 = (data.link_url2 != null && data.link_url2 != string.Empty) ? data.link_url2 : string.Empty;
		string linkText2 = (data.link_text2 != null && data.link_text2 != string.Empty) ? data.link_text2 : string.Empty;

		Setup_Maintenance(data.description, linkUrl1, linkText1, linkUrl2, linkText2, (no, dlg) =>
		{
			selectNo = no;
		}, TextAnchor.MiddleCenter, title);

		while (selectNo == -1)
		{
			yield return null;
		}

		if (selectNo == 1)
		{
			WebViewWindow.Instance.Setup();
			yield return WebViewWindow.Instance.OpenByBrowser(data.link_url1);
		}
		else if (selectNo == 2)
		{
			WebViewWindow.Instance.Setup();
			yield return WebViewWindow.Instance.OpenByBrowser(data.link_url2);
		}

		this.GotoEntryPoint();
		OnClose();
	}

	public IEnumerator Setup_ApplicationUpdate(string message,ErrorHnaderResponse data)
	{
		string title	= "アプリの更新";

		m_closeText.text = "閉じる";

		bool isClose	= false;

		Setup_ApplicationUpdate(
			message,
			data.link_url,
			(dlg) => { isClose=true; }, TextAnchor.MiddleCenter, title);

		while (isClose == false)
		{
			yield return null;
		}

		WebViewWindow.Instance.Setup();
		yield return WebViewWindow.Instance.OpenByBrowser(data.link_url);
		this.GotoEntryPoint();
		OnClose();
	}

	public IEnumerator Setup_Ban(ErrorHnaderResponse data)
	{
		string text		= data.description;
		string title	= "アカウント停止";

		m_closeText.text = "終了";

		this.Setup_Return(text, (dlg) => { this.OnClose(); Application.Quit(); }, TextAnchor.MiddleCenter, title);

		yield return null;
	}

	public IEnumerator Setup_TakeOver(ErrorHnaderResponse data)
	{
		string text		= "ユーザーデータの取得に失敗しています。";
		string title	= "通信エラー";

		m_closeText.text = "閉じる";

		this.Setup_Return(text, (dlg) => { this.OnClose(); this.GotoEntryPoint(); }, TextAnchor.MiddleCenter, title);
		yield return null;
	}

	public IEnumerator Setup_CompetitionMaintenance( ErrorHnaderResponse data, string message )
	{
		ScrambleDialogUtil.ShowDialog_CompetitionMaintenance( message );
		yield return null;
	}

	DialogBase Setup_Maintenance(string text, string linkUrl1, string linkText1, string linkUrl2, string linkText2, System.Action<int, AbstractDialog> onClickCallback, TextAnchor anchor = TextAnchor.MiddleCenter, string title = "")
	{
		SetupBase(text, anchor, title);

		if (linkUrl1 != string.Empty)
		{
			m_buttonText1.gameObject.SetActive(true);
			m_buttonText1.SetOnListener(() => { onClickCallback.Invoke(1, this); });
			m_textButton1.text = linkText1;
		}

		if (linkUrl2 != string.Empty)
		{
			m_buttonText2.gameObject.SetActive(true);
			m_buttonText2.SetOnListener(() => { onClickCallback.Invoke(2, this); });
			m_textButton2.text = linkText2;
		}
		else
		{
			m_buttonClose.gameObject.SetActive(true);
			m_buttonClose.SetOnListener(() => { onClickCallback.Invoke(0, this); });
		}

		return this;
	}

	DialogBase Setup_ApplicationUpdate(string text, string site, System.Action<AbstractDialog> onClickCallback, TextAnchor anchor = TextAnchor.MiddleCenter, string title = "")
	{
		SetupBase(text, anchor, title);

		m_buttonApplicionUpdate.gameObject.SetActive(true);
		m_buttonApplicionUpdate.SetOnListener(() => { onClickCallback.Invoke(this); });

		return this;
	}

	public override AbstractDialog Setup_Return(string text, System.Action<AbstractDialog> onClickCallback, TextAnchor anchor = TextAnchor.MiddleCenter, string title = "")
    {
        SetupBase(text, anchor, title);
		
		m_buttonReturn.gameObject.SetActive(true);
		m_buttonReturn.SetOnListener(() => { onClickCallback.Invoke(this); });

        return this;
    }

	protected override AbstractDialog SetupBase(string text, TextAnchor anchor, string title = "")
	{
		if (title == string.Empty)
		{
			title = "通信エラー";
		}

		base.SetupBase(text, anchor, title);
		m_popup.SetActive(true);

		m_buttonClose.gameObject.SetActive(false);
		m_buttonSite.gameObject.SetActive(false);
		m_buttonQuestionary.gameObject.SetActive(false);
		m_buttonText1.gameObject.SetActive(false);
		m_buttonText2.gameObject.SetActive(false);

		return this;
	}

    public IEnumerator Setup_NormalError(string errorCode , string message , System.Action onComplete	= null , System.Action onCloseComplete = null )
	{
		string text = GetErrorDialogText( message, errorCode );

		OnClickAndroidBackKey	= () => { if( onComplete != null ){ onComplete(); } OnClose(); };
		this.Setup_Return(text, (dlg) => { OnClickAndroidBackKey(); });
		if( onCloseComplete != null )
		{
			this.OnCloseCompleteCallback	= () => { onCloseComplete(); };
		}

		yield break;
	}

    public void Setup_ConnectSettingError(System.Action onComplete	= null , System.Action onCloseComplete = null )
	{
		string text = "端末が通信できる状態になっていません。\n端末の設定を確認してください。";

		OnClickAndroidBackKey	= () => { if( onComplete != null ){ onComplete(); } OnClose(); };
		if( onCloseComplete != null )
		{
			this.OnCloseCompleteCallback	= () => { onCloseComplete(); };
		}
		this.Setup_Return(text, (dlg) => { OnClickAndroidBackKey(); });
	}

	public void Setup_FileWriteError(System.Action onComplete	= null , System.Action onCloseComplete = null )
	{
		string text = "ファイルの書き込みに失敗しました。\n空き容量を確保してください。";

		OnClickAndroidBackKey	= () => { if( onComplete != null ){ onComplete(); } OnClose(); };
		if( onCloseComplete != null )
		{
			this.OnCloseCompleteCallback	= () => { onCloseComplete(); };
		}
		this.Setup_Return(text, (dlg) => { OnClickAndroidBackKey(); });
	}

	void Awake()
	{
	}

	void GotoEntryPoint(string bootScene = "")
	{
		if (this.m_callback != null)
		{
			this.m_callback();
		}
		else
		{
			if (SceneChanger.Instance.IsTransition)
			{
				SceneChanger.Instance.StopChange();
			}

			Main.IsErrorHandling = true;

			StopAllCoroutines();

			System.Collections.Generic.Dictionary<string, object> sceneData = new System.Collections.Generic.Dictionary<string, object>(1);
			sceneData.Add("nextScene", bootScene);

			SceneChanger.Instance.Change("EntryPointSub", sceneData);

			TutorialTipsManager.Close();
			TutorialManager.Instance.Close();

			PhotonManager.Instance.Init();
		}

		// 通信を強制中断しておく
		Norberex.BaseSystem.Http.HttpManager.Instance.SetErrorCallback(null);
		Norberex.BaseSystem.Http.HttpManager.Instance.SetEndedAllCallback(null);
		Norberex.BaseSystem.Http.HttpManager.Instance.Abort();

#if _AFTER_201812_SYSTEM_VERSION_
		// ダウンロードキューを空にする
		DownloadManager.instance.Clear();
#endif //_AFTER_201812_SYSTEM_VERSION_
	}


	public void CacheClearDialog(string title, string message)
	{
		levelloadclear = false;

		// エラーダイアログのBG画像だけ表示
		this.SetupBase(message, TextAnchor.MiddleCenter, title);
	}
}
