/*
 * Boot scene that prepares the client and routes to the first playable scene. GameFlow resets
 * sound and error handling and fetches the server config that sets base URLs. On first login it
 * shows the guideline, the terms and a take-over choice. It then loads options, logs in, loads
 * master data, creates the ResourceFileList instance, starts push messaging, fetches the asset
 * tables and picks the next scene. Frame rate is boosted from before login until the download step
 * ends.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Api;
using Scramble.Game.Common;
using Scramble.Game.Common.Performance;
using Scramble.Game.Event;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.File;
using Scramble.Lib.Device;
using Scramble.Lib.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using Norberex.BaseSystem.Http;
using Firebase;
using Firebase.Database;
using Firebase.Messaging;

public class SceneRoot_EntryPoint : AbstractSceneRoot {
	[SerializeField]
	private CanvasGroup m_guideline;
	[SerializeField]
	private Menu_TakeOver m_menuTakeOver;

	private bool m_isFirstLogin;
	private bool m_download;
	private string m_bootScene;
	private Dictionary<string, object> m_sceneArg;
	private bool m_error;
	private bool m_tokenSent;

	private const float GuidelineFadeTime = 0.5f;
	private const float GuidelineWaitTime = 1f;
	private const float GuidelineTapWaitTime = 4f;

	protected override void OnInit () {
		HttpManager.Instance.Abort ();
		RootInitialize ();

		StartCoroutine (GameFlow ());
	}

	protected override IEnumerator OnTerm () {
		yield return null;
	}

	/// <summary>
	/// m_isFirstLogin and m_bootScene are reset on every call, while m_download and m_sceneArg
	/// change only when their keys are present. A key holding another type makes the cast throw.
	/// </summary>
	protected override void OnSetArg (Dictionary <string, object> arg) {
		m_isFirstLogin = false;
		m_bootScene = string.Empty;
		if (arg == null) {
			return;
		}

		if (arg.ContainsKey ("nextScene")) {
			m_bootScene = (string)arg ["nextScene"];
		}

		if (arg.ContainsKey ("isFirstLogin")) {
			m_isFirstLogin = (bool)arg ["isFirstLogin"];
		}

		if (arg.ContainsKey ("download")) {
			m_download = (bool)arg ["download"];
		}
		if (arg.ContainsKey ("sceneArg")) {
			m_sceneArg = (Dictionary <string, object>)arg ["sceneArg"];
		}

	}

	private string[] m_assetbundleFiles;

	/// <summary>
	/// On first login only the error-handling flag is cleared. Otherwise the HTTP error handler is
	/// replaced, and the previous session's sounds and loading views are stopped and released.
	/// </summary>
	private void Dispose () {
		//フッターを戻すときにはErrorHandleの解除が必要になったとき
		Main.IsErrorHandling = false;
		//タイトルからの再起動はタイトルから起動するときに
		if (!m_isFirstLogin) {
			HttpManager.Instance.SetHttpErrorHandler (new ScrambleHttpErrorHandler ());

			//音再生停止
			SoundSystem.instance.StopAll (false);
			//音リソース解放
			Scramble.Lib.Sound.SoundPool.instance.Unload ();
			//ダウンロード中解放
			Menu_NowLoading.Instance.Destroy_DownloadingAndTips ();
			Menu_NowLoading.Instance.Deactive (false);
		}
	}

	/// <summary>
	/// Fades in, then waits up to one second for a tap and, if none came, up to four more seconds.
	/// A tap in the first wait skips the second. It then fades out, so it lasts at most about six
	/// seconds.
	/// </summary>
	private IEnumerator Guideline () {
		var t = m_guideline.DOFade (1.0f, GuidelineFadeTime);
		while (t.IsPlaying()) {
			yield return null;
		}
		var time = 0f;
		var tap = false;
		while (time <= GuidelineWaitTime) {
			if (Input.GetMouseButtonDown (0)) {
				tap = true;
				break;
			}
			time += Time.deltaTime;
			yield return null;
		}
		time = 0f;
		while (time <= GuidelineTapWaitTime) {
			if (Input.GetMouseButtonDown (0) || tap) {
				break;
			}
			time += Time.deltaTime;
			yield return null;
		}
		t = m_guideline.DOFade (0f, GuidelineFadeTime);
		while (t.IsPlaying()) {
			yield return null;
		}

	}

	private IEnumerator GameFlow () {
		Dispose ();
		// Sets the base server URL before any later API call in this flow.
		yield return InitializeServerConfigSettings ();
		if (m_isFirstLogin) {
			yield return Guideline ();
			yield return Menu_FirstTimeTermOfUse.Setup ();

			DeviceManager.LoadTakeOverData ();
			if (!DeviceManager.takeOverData.IsTakeOverCheck) {
				yield return State_ConfirmTakeOver ();
				DeviceManager.SaveTakeOverData ();
			}
		}

		//オプションファイル読み込みと作成
		OptionSettings.LoadOrCreateDefault ();
		OptionSettings.SetVolumeForSound (SoundSystem.instance);
		OptionSettings.SetImageQuality ();
		//画面表示のため
		yield return new WaitForSeconds (0.1f);
		Menu_NowLoading.Instance.Setup_Connecting ();

		//ロード中はFPS固定
		QualitySettings.StartFPSBoost ();
		//ログイン
		yield return Login ();
		yield return null;
		yield return LoginFlow ();

		InitializePushNotifications ();

		//ダウンロードフロー
		yield return DownloadFlow ();

		QualitySettings.EndFPSBoost ();

		SceneRoot_Home.IsFirstAccess = true;
		// An empty boot scene means none was requested, so Title is used.
		if (m_bootScene == string.Empty) {
			m_bootScene = "Title";
		}
		// The Download scene reads these same keys, runs the minimum download, then continues to
		// the boot scene.
		if (m_download) {
			Dictionary<string, object> sceneArg = new Dictionary<string, object> (2);
			sceneArg.Add ("nextScene", m_bootScene);
			sceneArg.Add ("sceneArg", m_sceneArg);
			SceneChanger.Instance.Change ("Download", sceneArg);
		} else {
			SceneChanger.Instance.Change (m_bootScene, m_sceneArg);
		}

		yield break;
	}

	private IEnumerator Login () {
		yield return Apis.Api_LoginFlow (() => {
		});
	}

	/// <summary>
	/// Master data must load before the constant lookup, and int.Parse throws on a non-numeric
	/// value. The ResourceFileList instance is created before DownloadPattern uses it.
	/// </summary>
	private IEnumerator LoginFlow () {
		yield return Apis.Api_GetMasterData ();
		
		ConstantMasterData data = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.ConstantMasterData).Search("change_in_the_date_hour") as ConstantMasterData;
		if (data != null) {
			UnixTime.NEWDATE_CHECK_JAP_HOUR = int.Parse (data.value);
		}
		yield return ResourceFileList.CreateInstance ();

		UserData user = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.UserData).GetAtIdx (0)  as UserData;
	}

	/// <summary>
	/// Waits for the dialog to close. Only the first button sets isTakeOver, which then opens the
	/// take-over web view.
	/// </summary>
	private IEnumerator State_ConfirmTakeOver () {
		var end = false;
		DialogCommon dig = ScrambleDialogUtil.ShowCommonDialog_Confirm ("引継ぎ確認", "他端末でゲームデータのバックアップ設定を\n行っている場合、データの引継ぎが可能です。", "引継ぎを行う", (GameObject obj) => {
			m_menuTakeOver.isTakeOver = true;
		}, "初めからプレイ", (GameObject obj) => {
			MetapsAnalyticsScript.TrackEvent ("tutorial", "start");
		}, 400f);
		dig.SetMessageAnchor (TextAnchor.MiddleCenter);
		dig.OnCloseCompleteCallback = () => {
			end = true;
		};
		while (!end) {
			yield return null;
		}

		if (m_menuTakeOver.isTakeOver) {
			yield return StartCoroutine (State_TakeOver ());
		}
		yield break;
	}

	private IEnumerator State_TakeOver () {
		yield return m_menuTakeOver.OpenWebView ();
	}

	private IEnumerator DownloadFlow () {

		yield return DownloadPattern.Initialize ();
	}

	private void RootInitialize () {
		EventPageManager.Instance.Close ();
		ShareParts_ServantDetailStatus.Instance.Close (true);
		Menu_Header.Instance.SetActive (false);
		Menu_Footer.Instance.SetActive (false, TickerNameList.TickerArea.NONE, true);
		Menu_CommonPerformance.Instance.AllClose ();
	}

	/// <summary>
	/// Holds the latest token even when push info is switched off; the token is only sent to the
	/// server when that option is on.
	/// </summary>
	public static string m_token = string.Empty;
	//プッシュ通知初期化
	public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
		
		if(token != null && token.Token != null) {
			Debug.Log("Received Registration Token");
			m_token = token.Token;
			if (!OptionSettings.Data.m_pushInfo) {return;}
			StartCoroutine (Apis.Api_UpdateDeviceToken (token.Token, token.Token));
		}

	}
	public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
		Debug.Log("Received a new message from: " + e.Message.From);
	}

	/// <summary>
	/// If Firebase dependencies are missing, it tries to fix them and subscribes only when the
	/// recheck in the continuation reports them available.
	/// </summary>
	void InitializePushNotifications ()
	{
		Firebase.DependencyStatus dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
		if (dependencyStatus != Firebase.DependencyStatus.Available)
		{
			Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
				dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
				if (dependencyStatus == Firebase.DependencyStatus.Available)
				{
					InitializePushNotificationsSub();
				}
			});
		}
		else
		{
			InitializePushNotificationsSub();
		}
	}

	public void OnDestroy()
	{
		if (MessagingWasInitialized) {
			FirebaseMessaging.MessageReceived -= OnMessageReceived;
			FirebaseMessaging.TokenReceived -= OnTokenReceived;
		}
	}

	/// <summary>
	/// Static, so every instance of this scene shares it. Handlers are added only while it is false
	/// and removed in OnDestroy only while it is true.
	/// </summary>
	private static bool MessagingWasInitialized = false;
	void InitializePushNotificationsSub()
	{
		if (!MessagingWasInitialized)
		{
			FirebaseMessaging.TokenReceived += this.OnTokenReceived;
			FirebaseMessaging.MessageReceived += this.OnMessageReceived;
			MessagingWasInitialized = true;
		}
	}

	/// <summary>
	/// First() throws on an empty list, and a failed cast ends the coroutine without touching the
	/// base URL. The last ServerURL argument is true when api_server starts with https.
	/// </summary>
	private IEnumerator InitializeServerConfigSettings()
	{
		yield return Apis.Api_GetConfig();
		var sPool = ServerDataPool.Instance;
		var data =  sPool.GetList(ServerDataPool.eDataType.APIConfigResponseData).First() as APIConfigResponseData;
		if (data == null)
		{
			yield break;
		}

		var server = new ServerURL ("service", data.api_server, data.file_server, true, data.photon_address, data.photon_auth_index,data.host_name,data.api_server.StartsWith("https"));
		ServerURL.SetBaseURL(server);
		
		if (data.available_smart_beat) {
			SmartBeat.SmartBeat.enable();
		} else {
			SmartBeat.SmartBeat.disable();
		}
	}
}
