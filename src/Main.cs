/*
 * Boots the app: Awake prepares the top canvases and the UI manager, and Start plays the splash
 * and opens server selection when it finishes. The chosen server URL then flows through
 * ServerSelectCallback into HTTP setup, Photon send settings and quality setup, and finally the
 * EntryPoint scene is loaded with the boot scene name as its next scene. Start, pause and quit are
 * also forwarded to the four local notification classes. Forced memory clean-ups after memory
 * warnings are throttled by a frame counter that Update advances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Api;
using Scramble.Game.Common;
using Scramble.Game.Master;
using System;
using System.Threading;
using Scramble.InGame;
using UnityEngine.SceneManagement;
using Norberex.BaseSystem.AB;
using Scramble.Game.Event;
using Scramble.Game;
using Scramble.Lib.Device;

public class Main : MonoBehaviour
{
	public static int DevNumber = 0;
	public static string DevName = string.Empty;
	public static bool IsErrorHandling = false;

	// --------------------------------------------------------------------------------
	// Inspectors..

	[SerializeField]
	private string	m_bootScene = string.Empty;//!<	起動シーン(最初に起動するシーン)
	[SerializeField]
	private GameObject[] m_topCanvases;//!<	最上部に配置するキャンバス
	[SerializeField]
	private GameObject m_debugManager;
	[SerializeField]
	private GameObject m_eventSystem;
	[SerializeField]
	private GameObject ScenarioViweObj;

	/// <summary>
	/// Set in Awake to this object's transform, so it stays null until Main has woken.
	/// </summary>
	public static Transform RootTrans;

	[SerializeField]
	private GameObject OverrideApi;
	[SerializeField]
	private GameObject OverrideCdn;
	[SerializeField]
	private GameObject OverridePhoton;

	/// <summary>
	/// 現在選択中のサーバURL情報. 通信部分で設定されて、それ以外は読み取り専用で扱う.
	/// </summary>
	public static ServerURL SelectServerURL;
	


	/// <summary>
	/// メモリ警告 - 排他スレッド用.
	/// 複数に飛ばさないように.
	/// </summary>
	private static object SyncMemoryWarning = new object();
	/// <summary>
	/// メモリ警告 - スパンが短いとき連続して飛ばないように.
	/// </summary>
	private static uint GCReloadTime = 0; 
	/// <summary>
	/// メモリ警告 - 一定フレーム毎に飛ばす.
	/// </summary>
	private static int GC_WAIT_FLAME = 15;



	// --------------------------------------------------------------------------------
	// Unity call..

	private void Awake()
	{
		Input.multiTouchEnabled = false;

		for (int i = 0; i < this.m_topCanvases.Length; i++)
		{
			this.m_topCanvases[i].SetActive(true); // トップキャンバスを有効化しておく
		}
		RootTrans = transform;
		gameObject.AddComponent<RootUIManager>();
	}

	private IEnumerator Start()
	{
		// スプラッシュの処理
		SplashImage splash = GetComponentInChildren<SplashImage>();

		// イベントシステムの破棄は次フレーム中なので、
		// Show()を呼んでしまうと確実にクリッカー(EventSystem)が
		// 破棄されてブロッカーもなくなります。
		yield return null;
		
		// The listener runs only after the splash finishes, so server selection and everything
		// after it waits for the splash; the splash object is destroyed right after the selection
		// screen is shown.
		splash.onFinished.AddListener(() =>
		                              {
			// サーバー選択画面を開く
			this.gameObject.GetComponent<Scramble.Lib.Api.ServerSelect>().Show( ServerSelectCallback );
			// スプラッシュの破棄
			DestroyObject(splash.gameObject);
		});
		splash.Play();

		//プッシュ通知
		ArcanaLocalNotification.OnStart();
		LoginLocalNotification.OnStart();
		EtherLocalNotification.OnStart();
		DonationLocalNotification.OnStart();
	}
		
	/// <summary>
	/// GCReloadTime counts frames since the last forced clean-up. With GC_WAIT_FLAME at 15, a
	/// memory warning is acted on only once 16 or more frames have passed since the counter was
	/// last reset. Earlier warnings are dropped, not queued.
	/// </summary>
	private void Update()
	{
		//GC用カウンタ
		GCReloadTime++;
	}

	private void OnApplicationQuit()
	{
		//通知強制発行処理
		ArcanaLocalNotification.OnQuit();
		LoginLocalNotification.OnQuit();
		EtherLocalNotification.OnQuit();
		DonationLocalNotification.OnQuit();
	}


	// --------------------------------------------------------------------------------
	// サーバ選択後のイベント群..
	
	/// <summary>
	/// サーバーが選択された時に呼ばれるメソッド.
	/// </summary>
	/// <param name="url"></param>
	private void ServerSelectCallback( ServerURL url )
	{
		SelectServerURL = url;

		InitHttp( url );

		RunBootScene();
	}
	
	private void InitHttp( ServerURL url )
	{
		HttpManager http = HttpManager.Instance;
		http.SetHttpHeader( new ScrambleHttpHeader() );
		http.SetHttpErrorHandler( new ScrambleHttpErrorHandler() );

		// レガシー通信
		ServerURL.SetBaseURL( url );
	}
	
	private void InitPhoton()
	{
		// Photon sends and serializes three times per second.
		PhotonNetwork.sendRate = 3;
		PhotonNetwork.sendRateOnSerialize = 3;
		//オブジェクト共有時にRPC名をintにキャッシュする設定
		PhotonNetwork.UseRpcMonoBehaviourCache = true;
	}

	/// <summary>
	/// 最初の画面を起動するメソッド.
	/// </summary>
	private void RunBootScene()
	{
		// Seeds Unity's random generator from elapsed time in microseconds; at 2.5 seconds after
		// start the seed is 2500000.
		UnityEngine.Random.InitState( (int)(Time.time * 1000000.0f) );

		this.InitPhoton();
		
		// 画質を調整
		QualitySettings.InitializeQualitySettings ();
		
		SceneChanger sceneChanger = SceneChanger.Instance;
		
		//! 既にシーン開始済みならBootSceneは起動しない
		if( sceneChanger.NowActiveScene != null )
		{
			return;
		}
		
		StartCoroutine (this.StartGame());
	}

	private IEnumerator StartGame()
	{
		SceneChanger sceneChanager = SceneChanger.Instance;
		
		Dictionary<string,object> args = new Dictionary<string, object>(1)
		{
			{ "nextScene", this.m_bootScene },
			{ "isFirstLogin", true },
		};
		
		// EntryPoint receives the configured boot scene under nextScene, plus the first-login
		// flag; SetBootScene has to be called before this point to change the target.
		sceneChanager.Change("EntryPoint", args);
		yield break;
	}

	//InGameのログの表示/非表示
	public void SetInGameLog( bool f )
	{
		InGameDebugLog.enable = f;
	}
	
	//FPSの表示・非表示.
	public void SwitchFPS()
	{
	}
	
	//FPSの表示.
	public void ShowFPS()
	{
	}
	
	//FPSの非表示.
	public void HideFPS()
	{
	}

	//立ち絵表示テスト機能起動
	public void SwitchScenarioViwe()
	{
		SceneManager.LoadScene("ScenarioViewer(Root)");
	}

	#region Debug Functions

	public void SetBootScene( string name )
	{
		this.m_bootScene = name;
	}

	/// <summary>
	/// アプリがメモリ警告を受け取った時に何らかの処理をトリガーする
	/// 連続して呼ばれることが無いようスパンを空ける・排他ロックを掛ける.
	/// </summary>
	public void ApplicationReceiveMemoryWarning( string _message )
	{
		// スパン確認.
		if( (long)GCReloadTime > GC_WAIT_FLAME )
		{
			//カウンタリセット.
			GCReloadTime = 0;

			//二重強制ガベージコレクトが呼ばれないように.
			Monitor.Enter(SyncMemoryWarning);
			{
				//ここで強制ガベージコレクトしておく.
				StartCoroutine( ForceUnloadProcess() );
			}
			// The lock is held only while the coroutine is started; the collections themselves run
			// in later frames, after the lock is released.
			Monitor.Exit(SyncMemoryWarning);
		}
	}

	/// <summary>
	/// 強制ガベージコレクト処理
	/// </summary>
	private IEnumerator ForceUnloadProcess()
	{
		// Monoヒープのガベージコレクションを実行
		GC.Collect();

		// 未使用アセットをアンロード
		yield return Resources.UnloadUnusedAssets();

		// 再度ガベージコレクションを実行
		GC.Collect();
		// Waiting for finalizers and collecting again reclaims objects that only became
		// unreachable once their finalizers ran.
		GC.WaitForPendingFinalizers();
		GC.Collect();

	}





	#endregion
	private void OnApplicationPause( bool pause )
	{
		if( pause )
		{
			// ポーズ時にイベントシステムをオフにして破棄を回避
			m_eventSystem.SetActive( false );
		}
		else
		{
			m_eventSystem.SetActive( true );
		}

		//プッシュ通知
		ArcanaLocalNotification.OnPause(pause);
		LoginLocalNotification.OnPause(pause);
		EtherLocalNotification.OnPause(pause);
		DonationLocalNotification.OnPause(pause);
	}

}
