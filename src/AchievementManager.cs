/*
 * Signs the player in to Google Play Games, records whether sign-in succeeded, unlocks
 * achievements and opens the achievements screen. Start configures and activates the Play Games
 * platform as Unity's Social provider. It then loads the sign-in record kept by DeviceManager; if
 * no record exists yet, it creates one and makes a first automatic sign-in attempt. StartLogin
 * (silent) and Login (with a connecting overlay and an error dialog) both store the latest outcome
 * in that record. ReportAchievement unlocks achievements one at a time and then reports the
 * successful ones to the game server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using Scramble.Lib.Device;
using Scramble.Game.Master;
using Scramble.Game.Api;
using CommonLib.UI;

/// <summary>
/// アチーブメント管理
/// </summary>
public class AchievementManager : MonoBehaviour 
{
    private static AchievementManager instance = null;
    /// <summary>
    /// Becomes true whenever the achievements UI is opened through ShowAchievement; nothing in this
    /// class sets it back to false.
    /// </summary>
    private static bool _IsShowed = false;

    public static bool IsShowed
    {
        get
        {
            return _IsShowed;
        }
        set
        {
            _IsShowed = value;
        }
    }
    

    /// <summary>
    /// Set true only at the end of Start; Update does nothing until then.
    /// </summary>
    bool isInitialized = false;


    /// <summary>
	/// ログインしているか
	/// </summary>
	public static bool isLogin
    {
		get
        {
			// Reads the active Social provider, which is the Play Games platform once Start has
			// called Activate.
			return Social.Active.localUser.authenticated;
        }
    }
    /// <summary>
    /// Static, so it outlives this component. It becomes true only when Start finds a saved sign-in
    /// record, and it turns on the opt-out check in StartLogin.
    /// </summary>
    static bool isCreateLoginData = false;
	void Awake()
	{
		if(instance!=null)
		{

		}
		instance = this;
		isInitialized = false;
	}

	/// <summary>
	/// Runs as a coroutine. The platform must be initialized and activated before Social.localUser
	/// is used by StartLogin or Login.
	/// </summary>
	IEnumerator Start () 
	{
		isInitialized = false;

		// builds the configuration.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.Build();
		// pushes the configuration to the Google Play Games client.
		PlayGamesPlatform.InitializeInstance (config);

		PlayGamesPlatform.DebugLogEnabled = false;
		// Activates the Google Play Games platform.
		PlayGamesPlatform.Activate ();
		yield return null;


		// DeviceManagerからユーザーデータの取得
		DeviceManager.LoadAchievementLoginData ();

		if (DeviceManager.achievementLoginData != null) {
			isCreateLoginData = true;
		}

		// ログインデータ作成
		if (!isCreateLoginData) {
			// First run with no saved record: the record is created before StartLogin, because
			// StartLogin loads and writes it. isCreateLoginData is still false here, so StartLogin
			// skips the opt-out check and tries to sign in.
			DeviceManager.CreateAchievementLoginData ();
			StartLogin ();
		}

		isInitialized = true;
		yield break;
	}

	void Update()
	{
		// 初期化が終わっていなければ実行しない.
		if (!isInitialized)
		{
			return;
		}
		 
	}

	void OnApplicationQuit()
	{
		
	}
	void OnDestroy ()
	{
		// Clears the static reference so it does not point at a destroyed component.
		instance = null;
	}

	/// <summary>
	/// ログイン
	/// </summary>
	public static void StartLogin()
    {
		// Already signed in: only record success and save; no new authentication request is made.
		if (Social.Active.localUser.authenticated)
        {
			DeviceManager.LoadAchievementLoginData ();
			DeviceManager.achievementLoginData.m_isLogin = true;
			DeviceManager.SaveAchievementLoginData ();
			return;
        }

		// 一回も自動ログインしていなかったら処理しない.
		if (isCreateLoginData && !DeviceManager.achievementLoginData.m_isLogin) {
			// A saved record whose last result was false stops any silent retry, so only an
			// explicit Login call can sign in again.
			return;
		}

		// With no network, no attempt is made and the stored record is left unchanged.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}

		// The callback stores whatever result comes back, so one failed silent attempt also
		// disables later silent attempts (see the check above).
		Social.localUser.Authenticate ((bool isLogin) => {
			DeviceManager.LoadAchievementLoginData ();
			DeviceManager.achievementLoginData.m_isLogin = isLogin;
			DeviceManager.SaveAchievementLoginData ();
			// nothing to do.
		});
	}

	/// <summary>
	/// Interactive sign-in. It shows the connecting overlay, hides it when the callback arrives,
	/// saves the result, and then passes the result to _endCallBack. On failure the callback runs
	/// only when the error dialog is closed.
	/// </summary>
	public static void Login( Action<bool> _endCallBack = null )
	{
		Menu_NowLoading.Instance.Setup_Connecting ();
		Social.localUser.Authenticate ((bool isLogin) => {
			Menu_NowLoading.Instance.Deactive_Connecting(true);
			DeviceManager.LoadAchievementLoginData ();
			DeviceManager.achievementLoginData.m_isLogin = isLogin;
			DeviceManager.SaveAchievementLoginData ();
			if (!isLogin) {
				// ログインに失敗した
				CommonLib.UI.UGUILibrary.DialogCommon dialog = ScrambleDialogUtil.ShowCommonDialog_Simple("サインインエラー", "GooglePlayにサインインできませんでした。\n時間をおいてもう一度お試しください。", "閉じる", () => {
					if( _endCallBack != null )
					{
						_endCallBack(isLogin);
					}
				}, 400);
                dialog.SetMessageAnchor(TextAnchor.MiddleCenter);
            } else {
				if( _endCallBack != null )
				{
					_endCallBack(isLogin);
				}
			}
		});
	}

	/// <summary>
	/// アチーブメント報告コルーチン.
	/// </summary>
	/// <param name="_achievements">アチーブメントデータ</param>
	/// <returns></returns>
	public static IEnumerator ReportAchievement(AchievementData[] _achievements, Action _endCallBack = null )
	{
		// 実績がなかったら.
		if (_achievements == null || TutorialManager.Instance.isTutorialing () ) {
			// Null input or an active tutorial skips all reporting, but the callback still runs so
			// the caller is not left waiting.
			if( _endCallBack != null )
			{
				_endCallBack();
			}
			yield break;
		}
		// 通信完了フラグ
		bool reportFlg = false;

		// Collects the trophy_id of each achievement that the platform accepted. An empty array
		// reports nothing, sends nothing to the server, and runs the callback at once.
		List<int> ids = new List<int> ();
		foreach( var achievement in _achievements )
		{
			// The flag is raised before each report and cleared by its callback. The wait loop
			// below therefore sends the reports one after another, never overlapping.
			reportFlg = true;
			// アチーブメントを順番に解除
			GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(achievement.achievement_id, 100.0, (bool _b) => {
				// 通信完了のフラグをセット
				reportFlg = false;
				// Only successful unlocks reach the server. With three achievements where the
				// second fails, the server receives the first and third trophy ids.
				if( _b )
				{
					// ロック解除をサーバへ順次報告する為、IDを全て貯めておく
					ids.Add( achievement.trophy_id );
				}
				else
				{
					// 失敗したら最後に報告しない
				}
			});

			// Checks the flag once per frame until this achievement's callback has fired.
			while(reportFlg)
			{
			    yield return null;
			}
		}

        // The callback runs once reporting is finished, whether or not anything was sent to the server.
        if (ids.Count > 0)
        {
            // サーバへ報告する
            yield return Apis.Api_ReceivedTrophyData(ids.ToArray());
        }
		if( _endCallBack != null )
		{
			_endCallBack();
		}
	}

    /// <summary>
    /// Instance method that only forwards to the static ShowAchievement.
    /// </summary>
    public void TestShowAchievement()
    {
        ShowAchievement();
    }

	/// <summary>
	/// アチーブメント画面表示
	/// </summary>
	public static void ShowAchievement()
	{
		// Signed in: opens the UI at once. Otherwise Login runs first, and the UI opens only if
		// that sign-in succeeds.
		if (Social.Active.localUser.authenticated)
            {
            IsShowed = true;
            Social.ShowAchievementsUI();
        }
		else
		{
			Login (( bool _isLogin )=>{
				if( _isLogin )
				{
					IsShowed = true;
					Social.ShowAchievementsUI();
                }
            });
		}
	}

	/// <summary>
	/// ロック解除前はスタートボタン押せないので、ログイン処理待ってもいい.
	/// </summary>
	public static void SaveLockStartLogin()
	{

	}
}
