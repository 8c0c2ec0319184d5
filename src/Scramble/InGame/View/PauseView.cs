/*
 * Builds and drives the pause dialogs through DialogManager. Setup fills the main window from
 * PauseViewDisplayData and shows it. Buttons then lead to the help popups, the retire
 * confirmation, or the close path. The outcome is reported through the isRetired and
 * isReturnedToInGame flags, which the caller polls; GetResultPauseView then reads the two toggles.
 * Every window is created with isNotDestroyWhenCompleteClose, so closing only hides it and it is
 * reused on the next open. DestroyAllWindows releases all of them.
 */
using System;

namespace Scramble.InGame.View
{
	/// <summary>
	/// インゲーム中のポーズ画面を扱うView
	/// </summary>
	public class PauseView
	{
		// ボリュームのMAX値
		public const float MAX_VOLUME = 10f;

		// プレハブパス
		private const string m_pauseMainPrefab = "Ingame_option_main";
		private const string m_helpPopPlayMode = "Ingame_option_pop_play_mode";
		private const string m_helpPopCardInfo = "Ingame_option_pop_card_info";
		private const string m_confirmRetirePrefab = "Ingame_option_retire";

		// 各ウィンドウ
		private PauseMainWindow			m_pauseMainWindow;
		private ConfirmRetireWindow		m_confirmRetireWindow;
		private HelpPopupWindow			m_helpPopupWindowPlayMode;
		private HelpPopupWindow			m_helpPopupWindowCardInfo;

		// リザルトデータ
		private bool					m_isRetired;
		private bool					m_isReturnedToInGame;
		
		/// <summary>
		/// Set by ExecuteRetire after OK in the retire confirmation. Setup clears it.
		/// </summary>
		public bool isRetired
		{
			get{ return m_isRetired; }
		}
		/// <summary>
		/// Set by ClosePauseMenu once the main window finishes closing, not when the button is
		/// pressed. Setup clears it.
		/// </summary>
		public bool isReturnedToInGame
		{
			get{ return m_isReturnedToInGame; }
		}
		
		/// <summary>
		/// すべてのウィンドウをつくって消しておく
		/// </summary>
		public void CreateAllWindowsAndDeactive()
		{
			CreateMainWindow();
			CreateHelpWindow( ref m_helpPopupWindowPlayMode, m_helpPopPlayMode );
			CreateHelpWindow( ref m_helpPopupWindowCardInfo, m_helpPopCardInfo );
			CreateConfirmRetireWindow();
			// Everything is created hidden, so nothing shows until Setup activates the main
			// window.
			DeactiveAllWindows();
		}
		
		
		/// <summary>
		/// すべてのウィンドウを消す
		/// </summary>
		public void DestroyAllWindows()
		{
			// Each reference is nulled after it is destroyed. A later Setup then recreates the
			// main window, and the open methods recreate the popups.
			if ( m_pauseMainWindow != null )
			{
				UnityEngine.GameObject.Destroy( m_pauseMainWindow.gameObject );
				m_pauseMainWindow = null;
			}
			if ( m_confirmRetireWindow != null )
			{
				UnityEngine.GameObject.Destroy( m_confirmRetireWindow.gameObject );
				m_confirmRetireWindow = null;
			}
			if ( m_helpPopupWindowPlayMode != null )
			{
				UnityEngine.GameObject.Destroy( m_helpPopupWindowPlayMode.gameObject );
				m_helpPopupWindowPlayMode = null;
			}
			if ( m_helpPopupWindowCardInfo != null )
			{
				UnityEngine.GameObject.Destroy( m_helpPopupWindowCardInfo.gameObject );
				m_helpPopupWindowCardInfo = null;
			}
		}
		
		/// <summary>
		/// 表示
		/// </summary>
		public void Setup( ref PauseViewDisplayData data )
		{
			// Lets Setup work without CreateAllWindowsAndDeactive or after DestroyAllWindows. Only
			// the main window is built here; the popups are built when their buttons are pressed.
			if ( m_pauseMainWindow == null )
			{
				// 規定の値を入れておく
				CreateMainWindow();
			}
			
			// Clears the flags from the previous pause so the caller does not act on a stale
			// result.
			m_isRetired = false;
			m_isReturnedToInGame = false;
			
			// 勝利条件
			if ( !string.IsNullOrEmpty ( data.victoryCondition ) )
			{
				m_pauseMainWindow.victoryCondition.text = data.victoryCondition;
			}

			// 音量調整検査用sound
			if ( !string.IsNullOrEmpty ( data.voiceCheckTag ) )
			{
				m_pauseMainWindow.voiceCheckTag = data.voiceCheckTag;
			}
			
			// 王冠
			m_pauseMainWindow.crownComplete.SetActive ( false );
			// Walks the UI slots, not the data. With 3 slots and 2 items, slots 0 and 1 are filled
			// and slot 2 is hidden; items beyond the slot count are ignored. data.items must not
			// be null, because its Length is read here.
			for( int i=0; i<m_pauseMainWindow.missionItems.Length; i++ )
			{
				// Copying the struct still refers to the same scene objects, so the SetActive and
				// text changes below reach the window.
				PauseMainWindow.MissionItem missionItem = m_pauseMainWindow.missionItems[i];
				if ( i <= data.items.Length - 1 )
				{
					PauseViewDisplayData.Item item = data.items[i];
					missionItem.top.SetActive ( true );
					missionItem.clear.SetActive ( item.cleard );
					missionItem.crownGray.SetActive ( !item.cleard );
					missionItem.crownGold.SetActive ( item.cleard );
					missionItem.condition.text = item.crownCondition;
					missionItem.attainment.SetActive ( item.useAttainment );
					
					// 累積
					if ( item.useAttainment )
					{
						// For current 3 and max 10, the text reads "3/10" and the gauge is set to
						// max 10, value 3. When useAttainment is false, the gauge keeps its
						// earlier values and is only hidden.
						missionItem.attainmentProgress.text = string.Format( "{0}/{1}", item.currentAttainment, item.maxAttainment );
						missionItem.attainmentGauge.maxValue = (float)item.maxAttainment;
						missionItem.attainmentGauge.value = (float)item.currentAttainment;
					}
				}
				else
				{
					// 非表示にする
					missionItem.top.SetActive ( false );
				}
			}

			// プレイ状況
			m_pauseMainWindow.playModeActive.isOn = data.playModeActive;
			// The two toggles of each pair are always set opposite to each other.
			m_pauseMainWindow.playModeWait.isOn = ! data.playModeActive;

			// カード詳細情報
			m_pauseMainWindow.cardInfoOn.isOn = data.cardInfoVisible;
			m_pauseMainWindow.cardInfoOff.isOn = ! data.cardInfoVisible;

			// ボリューム
			// The maximum is raised to MAX_VOLUME, before the value, only when a callback is given.
			m_pauseMainWindow.voiceVolume.maxValue = data.voice.onVolumeChanged != null ? MAX_VOLUME : m_pauseMainWindow.voiceVolume.maxValue;
			// firstVolume is an int, widened to float. The Slider clamps it to its own range.
			m_pauseMainWindow.voiceVolume.value = data.voice.firstVolume;
			if ( data.voice.onVolumeChanged != null )
			{
				// A lambda cannot capture the ref parameter data, so the delegate is copied into a
				// local first. The listener is added after the value is set, so the callback is
				// not called for firstVolume itself.
				var changed = data.voice.onVolumeChanged;
				m_pauseMainWindow.voiceVolume.onValueChanged.AddListener( ( v )=>{ changed ( v ); } );
			}
			m_pauseMainWindow.seVolume.maxValue = data.se.onVolumeChanged != null ? MAX_VOLUME : m_pauseMainWindow.seVolume.maxValue;
			m_pauseMainWindow.seVolume.value = data.se.firstVolume;
			if ( data.se.onVolumeChanged != null )
			{
				var changed = data.se.onVolumeChanged;
				m_pauseMainWindow.seVolume.onValueChanged.AddListener( ( v )=>{ changed ( v ); } );
			}
			m_pauseMainWindow.bgmVolume.maxValue = data.bgm.onVolumeChanged != null ? MAX_VOLUME : m_pauseMainWindow.bgmVolume.maxValue;
			m_pauseMainWindow.bgmVolume.value = data.bgm.firstVolume;
			if ( data.bgm.onVolumeChanged != null )
			{
				var changed = data.bgm.onVolumeChanged;
				m_pauseMainWindow.bgmVolume.onValueChanged.AddListener( ( v )=>{ changed ( v ); } );
			}
			
			// This is set after the slider values above are assigned. As long as the flag was
			// still false, those assignments play no test sound.
			m_pauseMainWindow.useVolumeCheck = true;
			m_pauseMainWindow.gameObject.SetActive( true );
			m_pauseMainWindow.ExecuteOpenAnime();
			
		}

		/// <summary>
		/// 結果を渡す
		/// </summary> 
		public PauseViewResultData GetResultPauseView()
		{
			// The main window must exist, so call this after Setup and before DestroyAllWindows.
			return new PauseViewResultData
			{
				playModeActive	= m_pauseMainWindow.playModeActive.isOn,
				cardInfoVisible	= m_pauseMainWindow.cardInfoOn.isOn
			};
		}


		//----------------------------------------------------------------
		// ここからが内部実装
		//----------------------------------------------------------------


		/// <summary>
		/// ヘルプポップアップウィンドウを開く内部処理
		/// </summary>
		private void OpenHelpWindow( ref HelpPopupWindow helpWindow, string prefabPath )
		{
			// Reuses the hidden window and replays its open animation; otherwise a new one is
			// created.
			if ( helpWindow != null )
			{
				helpWindow.gameObject.SetActive(true);
				helpWindow.ExecuteOpenAnime();
			}
			else
			{
				CreateHelpWindow( ref helpWindow, prefabPath );
			}
		}
		
		/// <summary>
		/// ヘルプポップアップウィンドウの生成
		/// </summary>
		private void CreateHelpWindow( ref HelpPopupWindow helpWindow, string prefabPath )
		{
			helpWindow = CommonLib.UI.UGUILibrary.DialogManager.Instance.CreateDialog<HelpPopupWindow>( prefabPath, false );
			// Copied to a local because the lambdas below cannot capture the ref parameter
			// helpWindow.
			var helpPopup = helpWindow;
			helpWindow.closeButton.onClick.AddListener( () => { helpPopup.OnClose(null); } );
			// Hides the window instead of destroying it when its close finishes, so OpenHelpWindow
			// can reuse it.
			helpWindow.OnCompleteCloseCallback += () =>{ helpPopup.gameObject.SetActive(false); };
			helpWindow.isNotDestroyWhenCompleteClose = true;
		}

		/// <summary>
		/// プレイ中カード説明
		/// </summary>
		private void OpenHelpPlayModeWindow()
		{
			OpenHelpWindow ( ref m_helpPopupWindowPlayMode, m_helpPopPlayMode );
		}

		/// <summary>
		/// カード詳細情報説明
		/// </summary>
		private void OpenHelpCardInfoWindow()
		{
			OpenHelpWindow ( ref m_helpPopupWindowCardInfo, m_helpPopCardInfo );
		}



		/// <summary>
		/// リタイアの確認
		/// </summary>
		private void OpenConfirmRetireWindow()
		{
			if ( m_confirmRetireWindow != null )
			{
				m_confirmRetireWindow.gameObject.SetActive(true);
				m_confirmRetireWindow.ExecuteOpenAnime();
			}
			else
			{
				CreateConfirmRetireWindow();
			}
		}

		/// <summary>
		/// リタイアの確認の生成
		/// </summary>
		private void CreateConfirmRetireWindow()
		{
			m_confirmRetireWindow = CommonLib.UI.UGUILibrary.DialogManager.Instance.CreateDialog<ConfirmRetireWindow> ( m_confirmRetirePrefab, false );
			// OK hides every window at once and sets isRetired. Cancel closes only this dialog, so
			// the pause menu stays open.
			m_confirmRetireWindow.OkButton.onClick.AddListener  (() => {
				ExecuteRetire();
			});
			m_confirmRetireWindow.CancelButton.onClick.AddListener  (() => {
				m_confirmRetireWindow.OnClose( null );
			});
			m_confirmRetireWindow.OnCompleteCloseCallback += () =>{ m_confirmRetireWindow.gameObject.SetActive(false); };
			m_confirmRetireWindow.isNotDestroyWhenCompleteClose = true;
		}
		
		/// <summary>
		/// リタイアの確認で、リタイア確定
		/// </summary>
		private void ExecuteRetire()
		{
			// Hides the windows directly, without the main window's close animation.
			// ClosePauseMenu is therefore not reached, and isReturnedToInGame stays false.
			DeactiveAllWindows();
			m_isRetired = true;
		}
		
		/// <summary>
		/// ポーズメニューを閉じる
		/// </summary>
		private void ClosePauseMenu()
		{
			DeactiveAllWindows();
			m_isReturnedToInGame = true;
		}
		

		/// <summary>
		/// ポーズ本体の生成
		/// </summary>
		private void CreateMainWindow()
		{
			m_pauseMainWindow = CommonLib.UI.UGUILibrary.DialogManager.Instance.CreateDialog<PauseMainWindow> ( m_pauseMainPrefab, false );
			m_pauseMainWindow.helpPlayModeButton.onClick.AddListener  (() => {
				OpenHelpPlayModeWindow();
			});
			m_pauseMainWindow.helpCardInfoButton.onClick.AddListener  (() => {
				OpenHelpCardInfoWindow();
			});
			m_pauseMainWindow.retireButton.onClick.AddListener  (() => {
				OpenConfirmRetireWindow();
			});
			m_pauseMainWindow.returnToInGameButton.onClick.AddListener  (() => {
				// Only starts the close. The return flag is set later, in the completion callback
				// below.
				m_pauseMainWindow.OnClose(null);
			});
			m_pauseMainWindow.OnCompleteCloseCallback += () => { ClosePauseMenu(); };
			m_pauseMainWindow.isNotDestroyWhenCompleteClose = true;

		}
		
		/// <summary>
		/// すべてのウィンドウを非表示に
		/// </summary>
		private void DeactiveAllWindows()
		{
			if ( m_pauseMainWindow != null )
			{
				// Turned off before hiding, so slider changes while hidden play no test sounds.
				m_pauseMainWindow.useVolumeCheck = false;
				m_pauseMainWindow.gameObject.SetActive( false );
			}
			if ( m_helpPopupWindowPlayMode != null )
			{
				m_helpPopupWindowPlayMode.gameObject.SetActive( false );
			}
			if ( m_helpPopupWindowCardInfo != null )
			{
				m_helpPopupWindowCardInfo.gameObject.SetActive( false );
			}
			if ( m_confirmRetireWindow != null )
			{
				m_confirmRetireWindow.gameObject.SetActive( false );
			}
		}


		/// <summary>
		/// Viewに表示するデータ
		/// </summary>
		public struct PauseViewDisplayData
		{
			public string victoryCondition;				// 勝利条件
			public Item[] items;						// 表示するミッションはここに入っている
			public VolumeSetting voice;					// ボイス設定
			public VolumeSetting se;						// SE設定
			public VolumeSetting bgm;					// BGM設定
			public bool playModeActive;					// プレイ中/プレイ数を表示
			public bool cardInfoVisible;					// カード詳細情報を使用する
			public string voiceCheckTag;					// 音量調整素材タグ


			/// <summary>
			/// ミッション(王冠ごと)
			/// </summary>
			public struct Item
			{
				public bool cleard;						// クリア済み？
				public string crownCondition;			// クリア条件
				public bool useAttainment;				// 累積値を使う
				public int currentAttainment;			// 累積現在値
				/// <summary>
				/// Used as the gauge maximum and as the denominator in the "current/max" text.
				/// </summary>
				public int maxAttainment;				// 累積必要数
			}

			/// <summary>
			/// 音量各種
			/// </summary>
			public struct VolumeSetting
			{
				/// <summary>
				/// Assigned directly as the slider value. When a callback is present, the slider's
				/// range is capped at MAX_VOLUME.
				/// </summary>
				public int firstVolume;						// はじめからの音量
				public System.Action<float> onVolumeChanged;	// 音量が変わったら呼ばれる
			}


		}


		/// <summary>
		/// Viewから返す情報
		/// </summary>
		public struct PauseViewResultData
		{
			/// <summary>
			/// Filled from playModeActive.isOn and cardInfoOn.isOn. The paired Off toggles are not
			/// read.
			/// </summary>
			public bool playModeActive;
			public bool cardInfoVisible;
		}
	}
}
