/*
 * Runs the title scene. Outside a tutorial, it sets up the title music, version label and
 * take-over button, then plays an intro animation that a first tap can skip. A further tap moves
 * the flow on. While a tutorial is in progress, control passes to TutorialManager and the title
 * screen is not set up. After the tap, any pending device take-over is finished, the decide and
 * title-call sounds play, and the scene changes to "Download", or to "Logo" when m_isErrorLogin is
 * set. OnTerm releases the button listeners and stops the title music unless the cache-clear menu
 * has requested its scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using Scramble.Lib.Sound;
using Scramble.Game.Sound;

public class SceneRoot_Title : AbstractSceneRoot {
	[SerializeField] private GameObject m_titleRoot;
	[SerializeField] private Button m_tapMask = null;
	[SerializeField] private Button m_takeOverButton = null;
	[SerializeField] private Menu_TakeOver m_menuTakeOver = null;
	[SerializeField] private Text m_version = null;
	[SerializeField] private Menu_CacheClear m_menuCacheClear = null;

	[SerializeField] private YTween[] m_logoEffectTweenList;
	[SerializeField] private Image m_logoEffectImage = null;	
	[SerializeField] private RectTransform m_logoEffectTrans = null;
	[SerializeField] private Vector3 m_logoEffectScale;
	[SerializeField] private Color m_logoEffectColor;

	[SerializeField] private YTween[] m_logoTweenList;
	[SerializeField] private Image m_logoImage = null;
	[SerializeField] private RectTransform m_logoTrans = null;
	[SerializeField] private Vector3 m_logoScale;
	[SerializeField] private Color m_logoColor;

	[SerializeField] private YTween[] m_titleTweenList;
	[SerializeField] private Image m_titleImage = null;
	[SerializeField] private RectTransform m_titleTrans = null;
	[SerializeField] private Vector3 m_titleScale;
	[SerializeField] private Color m_titleColor;

	[SerializeField] private YTween m_titleEffectTween = null;
	[SerializeField] private Image m_titleEffectImage = null;
	[SerializeField] private Color m_titleEffectColor;

	[SerializeField] private YTween m_titleBgTween = null;
	[SerializeField] private Image m_titleBgImage = null;
	[SerializeField] private Color m_titleBgColor;

	[SerializeField] private YTween m_touchScreenAplhaTween = null;
	[SerializeField] private YTween m_touchScreenPosTween = null;
	[SerializeField] private CanvasGroup m_touchScreenCanvasGroup = null;
	[SerializeField] private RectTransform m_touchScreenTrans = null;
	[SerializeField] private Vector3 m_touchScreenPos = Vector3.zero;

	[SerializeField] private YTween m_iconTween = null;
	[SerializeField] private CanvasGroup m_iconCanvasGroup = null;

	/// <summary>
	/// Set by OnEndTween or by the first tap on m_tapMask. While it is false, a tap only finishes
	/// the animation instead of continuing.
	/// </summary>
	private bool m_isEndTween = false;

	private bool m_isErrorLogin = false;

	[SerializeField] private GameObject m_DebugTutorialSkip = null;
	private bool isTutorialPlayFlag;
	/// <summary>
	/// Set by either tutorial-choice button below; it releases the wait in TutorialSkipCheck.
	/// </summary>
	private bool isTutorialButtonPush;
	private bool isAllDownloadFlag;

	protected override void OnInit()
  {
    //メニューの初期化
    Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE, true);
    Menu_Header.Instance.SetActive(false);
    Menu_NowLoading.Instance.Deactive(true);

    // GameFlow runs for the life of the scene and decides which scene comes next.
    StartCoroutine(GameFlow());
  }

	protected override IEnumerator OnTerm () {
		if (null != m_takeOverButton) {
			m_takeOverButton.onClick.RemoveAllListeners ();
		}
		if (null != m_tapMask) {
			m_tapMask.onClick.RemoveAllListeners ();
		}

		// When the cache-clear menu has started its scene change, the title BGM and sound pool are
		// left as they are instead of being stopped and unloaded.
		if (!m_menuCacheClear.isCacheClear) {
			SoundSystem.instance.Stop (SoundNameList.GetResource (SoundNameList.BGM.OUTGAME_BGM_01_MAIN_THEME), true);
			SoundPool.instance.Unload ();
		}
		yield break;
	}

  protected override void OnSetArg(Dictionary<string, object> arg)
  {

  }

	private void StartTitle(){
        //サウンド初期化
        SoundNameList.Load(SoundNameList.BGM.OUTGAME_BGM_01_MAIN_THEME, false);
        SoundNameList.Load(SoundNameList.SE.DECIDE_STRONG, false);
        SoundNameList.Load(SoundNameList.VOICE.TITLE_CALL, false);

        SoundResource bgm = SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_01_MAIN_THEME);
        // The loop flag is set on the resource before Play, so the theme repeats until OnTerm
        // stops it.
        bgm.isLoop = true;
        SoundSystem.instance.Play(bgm);

        Menu_NowLoading.Instance.Deactive(true);

        m_version.text = "Ver:" + Application.version;

        if (m_takeOverButton != null) {
        	// The take-over flow runs as its own coroutine, alongside GameFlow, which keeps
        	// waiting for the tap.
        	m_takeOverButton.onClick.AddListener (() => {
        		StartCoroutine(State_TakeOver());
        	});
        }
    	m_titleRoot.gameObject.SetActive(true);
	}

	private IEnumerator GameFlow(){
			m_isErrorLogin = false;
			// Both tutorial branches end GameFlow here, so the scene change at the end of this
			// method is skipped and TutorialManager drives what follows. Only the first-start case
			// also hides the take-over button.
			if (TutorialManager.Instance.isTutorialing()) {
                // ここがチュートリアルの切り出しポイント
                if(TutorialManager.Instance.GetNowTutorialState() == TutorialManager.eTutorialState.FIRST_START)
                {
                    m_takeOverButton.gameObject.SetActive(false);
                    TutorialManager.Instance.StartTutorial();
                    yield break;
                }
                else
                {
                    TutorialManager.Instance.StartTutorial();
                    yield break;
                }
		} else {
                // チュートリアル終了前の処理
                TutorialManager.Instance.DestroyTutorial();

                //サウンド設定ここから

                StartTitle();

			// InputAction待ち
			bool isClick = false;
			// 画面タップ時に呼ばれるコールバックを設定します
			m_tapMask.onClick.AddListener(() => {
				// Taps work in two steps. A tap during the intro snaps all tweens to their end
				// state, and the next tap sets isClick to end the wait. If OnEndTween has already
				// run, one tap is enough.
				if (m_isEndTween) {
					isClick = true;
				} else {
					SkipTween();
					m_isEndTween = true;
				}
			});
			// Clickされるまで待機
			yield return new WaitUntil(() => isClick);
		}
    	Scramble.Lib.Device.DeviceManager.LoadTakeOverData();
    	// Only a take-over recorded as pending in the device data triggers the check.
    	// TakeOverCheck clears that state in both outcomes, so this runs once per take-over.
    	if (Scramble.Lib.Device.DeviceManager.takeOverData.IsTakeOver) {
			m_menuTakeOver.isTakeOver = false;
    		yield return TakeOverCheck();
    	}
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.DECIDE_STRONG),() => {});
        // The title call is delayed by 0.2 s so it starts just after the decide sound; both use
        // empty completion callbacks.
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.VOICE.TITLE_CALL).SetDelay(0.2f),() => {});

        if (m_isErrorLogin)
        {
            SceneChanger.Instance.Change("Logo");
        }
        else
        {
            SceneChanger.Instance.Change("Download");
        }
	}

	private IEnumerator State_NameInput()
	{
			bool isNameInputComplete = false;
			DialogNameInput dialog = ScrambleDialogUtil.ShowDialog_NameInput (() => {
				isNameInputComplete = true;
			});
			dialog.isTutorialMode = true;
		while(!isNameInputComplete)
		{
			yield return null;
		}
		// GetMouseButtonUp is true only in the frame the button is released. Waiting out that
		// frame keeps the tap that closed the dialog from reaching whatever runs next.
		while (Input.GetMouseButtonUp(0)) {
			yield return null;
		}
	}
	private IEnumerator State_TakeOver()
	{
		if (m_menuTakeOver == null) {yield break;}
		m_menuTakeOver.isTakeOver = true;
		// Waits for the take-over web view to close, then shows a dialog whose OK button quits the
		// app. The coroutine does not wait for that choice.
		yield return m_menuTakeOver.OpenWebView ();

		ScrambleDialogUtil.ShowCommonDialog_Simple("データ引継ぎ",
			"アプリを終了します。",
			"ＯＫ",() => {
				// アプリを終了する。
				Application.Quit();},400);
	}

	private IEnumerator TakeOverCheck(){
		bool isFinish = false;

		DeviceManager.LoadTakeOverData ();
		// On success, the take-over UUID, when present, replaces the device UUID and the stored
		// birthday data is cleared.
		if (DeviceManager.takeOverData.IsTakeOver_Success) {
			if (!string.IsNullOrEmpty (DeviceManager.takeOverData.TakeOver_UUID)) {
				DeviceManager.SetUUID (DeviceManager.takeOverData.TakeOver_UUID);
				DeviceManager.ClearBirthDayData ();
			}
		} else {
			// On failure, the take-over state is reset and saved only when the player closes the
			// dialog, and that is what releases the final wait.
			ScrambleDialogUtil.ShowCommonDialog_Simple("データ引継ぎ",
				"データ引継ぎに失敗しました。",
				"閉じる",() => {
					DeviceManager.takeOverData.IsTakeOver_Success = false;
					DeviceManager.takeOverData.IsTakeOver = false;
					DeviceManager.takeOverData.TakeOver_UUID = null;
					DeviceManager.SaveTakeOverData();
					isFinish = true;},400);
		}
		// The success path resets and saves the take-over state at once and finishes without a
		// dialog, so the check does not repeat on the next launch.
		if (DeviceManager.takeOverData.IsTakeOver_Success) {
			DeviceManager.takeOverData.IsTakeOver_Success = false;
			DeviceManager.takeOverData.IsTakeOver = false;
			DeviceManager.takeOverData.TakeOver_UUID = null;
			DeviceManager.SaveTakeOverData();
			isFinish = true;
		}
		yield return new WaitUntil(() => isFinish);
	}

	private IEnumerator TutorialSkipCheck()
	{
        m_DebugTutorialSkip.gameObject.SetActive(true);

        // Polls once per frame until OnPushTutorialPlay or OnPushTutorialPlayAndDL sets
        // isTutorialButtonPush.
        while (!isTutorialButtonPush)
        {
            yield return null;
        }
    }

	/// <summary>
	/// チュートリアルを再生するかどうか押したボタンで決定
	/// </summary>
	/// <param name="isPlay">Is play.</param>
    public void OnPushTutorialPlay(bool isPlay)
    {
        isTutorialPlayFlag = isPlay;
        isTutorialButtonPush = true;
        isAllDownloadFlag = false;
        // The choice is recorded in the flags above; hiding this object removes the buttons from
        // the screen.
        m_DebugTutorialSkip.gameObject.SetActive(false);
    }
    public void OnPushTutorialPlayAndDL()
    {
        isTutorialPlayFlag = true;
        isTutorialButtonPush = true;
        isAllDownloadFlag = true;
        m_DebugTutorialSkip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets every intro element to the final colour, scale, position or alpha held in the
    /// serialized fields and disables its tweens. Each tween array must hold at least two entries.
    /// </summary>
    private void SkipTween()
    {
        m_logoEffectImage.color = m_logoEffectColor;
        m_logoEffectTrans.localScale = m_logoEffectScale;
        m_logoEffectTweenList[0].enabled = false;
        m_logoEffectTweenList[1].enabled = false;

        m_logoImage.color = m_logoColor;
        m_logoTrans.localScale = m_logoScale;
        m_logoTweenList[0].enabled = false;
        m_logoTweenList[1].enabled = false;

        m_titleEffectImage.color = m_titleEffectColor;
        m_titleEffectTween.enabled = false;

        m_titleImage.color = m_titleColor;
        m_titleTrans.localScale = m_titleScale;
        m_titleTweenList[0].enabled = false;
        m_titleTweenList[1].enabled = false;

        m_titleBgImage.color = m_titleBgColor;
        m_titleBgTween.enabled = false;

        m_touchScreenTrans.localPosition = m_touchScreenPos;
        m_touchScreenPosTween.enabled = false;
        m_touchScreenCanvasGroup.alpha = 1f;
        m_touchScreenAplhaTween.enabled = false;

        m_iconCanvasGroup.alpha = 1f;
        m_iconTween.enabled = false;
    }

    public void OnEndTween()
    {
        // Public, so it can be invoked from outside this class. After it runs, the next tap on
        // m_tapMask continues GameFlow directly.
        m_isEndTween = true;
    }
}
