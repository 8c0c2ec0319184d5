/*
 * Runs the battle matchmaking screen. It reads the mode, deck and fixed-deck arguments passed into
 * the scene and configures a MatchingManager with them. It then wires the manager's events to
 * handlers that either move on to the "Battle/VS" scene or go back to "SortieReady".
 * UIBattleMatching is the view half: it plays the background movie, shows the titles and a status
 * line, and runs a 30-second countdown coroutine that raises onTimeOut, while its cancel button
 * raises onCancel. Both view events ask the manager to exit, and the m_timeOut flag they set
 * decides in OnExit whether a timeout dialog appears before leaving. The scene arguments kept in
 * m_arg are handed back unchanged whenever the screen returns to SortieReady.
 */
namespace Scramble.Game.Battle.Matching
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;
	using DG.Tweening;
	using Scramble.Lib.Api;
	using Norberex.BaseSystem.Scene;

	///----------------------------------------------------------
	/// @brief	ルート
	///----------------------------------------------------------
	public class SceneRoot_BattleMatching : Norberex.BaseSystem.Scene.AbstractSceneRoot
	{
		// ==================================================================================================================================
		// publicメソッド
		// ==================================================================================================================================

		// ==================================================================================================================================
		// privateメソッド
		// ==================================================================================================================================
        /// ---------------------------------------------------------------------
        /// 引数設定
        /// ---------------------------------------------------------------------
        protected override void OnSetArg( Dictionary<string, object> arg )
        {
            base.OnSetArg( arg );
            // The whole argument dictionary is kept so the return paths can pass it back to
            // SortieReady, and so OnComplete can copy battleType and staticDeck from it.
            m_arg = arg;

            object mode = 0;
            // "mode" selects the battle master row in OnInit, and its value must be a boxed int or
            // the cast throws. If the key is missing, m_battleMode keeps its earlier value, which
            // is 0 on a fresh instance.
            if( arg.TryGetValue( "mode", out mode ) )
            {
                m_battleMode = (int)mode;
            }

            object deck = null;
            // The deck number and static deck id are reset to 0 first, so an argument set without
            // these keys yields 0 rather than a value left over from an earlier call.
            m_DeckNo = 0;
            if( arg.TryGetValue( "deck", out deck ) )
            {
                m_DeckNo = (int)deck;
            }

            object staticDeckId = null;
            m_StaticDeckId = 0;
            if( arg.TryGetValue( "staticDeckId", out staticDeckId ) )
            {
                m_StaticDeckId = (int)staticDeckId;
            }
        }

        /// ---------------------------------------------------------------------
        /// 初期化
        /// ---------------------------------------------------------------------
        protected override void OnInit()
        {
            // バトルマスタを取得
            var battleMaster = ( Master.BattleMasterData )ServerDataPool.Instance.GetList( ServerDataPool.eDataType.BattleMasterData ).Search( m_battleMode.ToString() );

            // メニュー設定
            Menu_Header.Instance.SetActive( false );
            // The header and footer stay hidden for the whole matching screen.
            Menu_Footer.Instance.SetActive( false, TickerNameList.TickerArea.NONE );

			// マッチング設定
			m_machingManager.Init( m_battleMode, battleMaster.event_type_enum );
			// The deck choices are set on the manager right after Init, so they are in place for
			// the matching that follows.
			m_machingManager.selfDeckNo = m_DeckNo;
			m_machingManager.selfStaticDeckId = m_StaticDeckId;
			// Leaving the room and losing the connection both end in OnExit, so either one returns
			// to SortieReady; only completion moves forward to the battle scene.
			m_machingManager.onComplete.AddListener( OnComplete );
			m_machingManager.onFailed.AddListener( OnFailed );
			m_machingManager.onLeftRoom.AddListener( OnExit );
			m_machingManager.onDisconnectRoom.AddListener( OnDisconnect );

			// マッチング開始
			m_machingManager.onReadyRoom.AddListener( (a, b) => {
				// The countdown starts only once a room is ready, so time spent connecting to the
				// server does not count toward the 30-second limit. The loading overlay is closed
				// at the same moment.
				m_uiBattleMatching.StartCount();
				m_uiBattleMatching.SetStateText( Photon.PhotonMatchingFlow.MatchingState.WAITING );

				Menu_NowLoading.Instance.Deactive( true );
			});

			// バトルセットアップ
			m_uiBattleMatching.Setup( battleMaster );
            // Timeout and cancel both call Exit on the manager and differ only in m_timeOut.
            // OnExit reads that flag to choose between the timeout dialog and an immediate return.
            m_uiBattleMatching.onTimeOut.AddListener( () => { m_timeOut = true; m_machingManager.Exit(); m_uiBattleMatching.StopCount(); } );
			m_uiBattleMatching.onCancel.AddListener( () => { m_timeOut = false; m_machingManager.Exit(); m_uiBattleMatching.StopCount(); } );
		}

        /// ---------------------------------------------------------------------
        /// 終了
        /// ---------------------------------------------------------------------
        protected override IEnumerator OnTerm()
        {
            // Nothing is released when the scene ends; the coroutine finishes at once.
            yield break;
        }

		/// ---------------------------------------------------------------------
		/// マッチング成立
		/// ---------------------------------------------------------------------
		private void OnComplete()
		{
			// カウントを止める
			m_uiBattleMatching.StopCount();

			// シーンの引数セット
			var arg = new Dictionary<string, object>( 2 );
			// btlMode defaults to "vs" and is replaced only when battleType is exactly
			// "eventBattle" or "coliseumBattle". Any other battleType is still forwarded as-is but
			// leaves btlMode at "vs".
			var btlMode = "vs";
			if( m_arg.ContainsKey( "battleType" ) )
			{
				// イベント戦のタイプがきている。
				var eventBattleType = (string)m_arg["battleType"];
				if( eventBattleType == "eventBattle" || eventBattleType == "coliseumBattle" )
				{
					// n vs n
					btlMode = eventBattleType;
				}
				arg.Add( "battleType", eventBattleType );
			}
			arg.Add( "btlMode", btlMode );
			// The battle id and, below, the AI flag are read from the manager at the moment
			// matching completes.
			arg.Add( "battleId", m_machingManager.battleId );
			// staticDeck is copied only when the incoming arguments contain it; otherwise no entry
			// is added.
			if( m_arg.ContainsKey( "staticDeck" ) )
			{
				arg.Add( "staticDeck", m_arg["staticDeck"] );
			}

			// 擬似バトルデータ取得
			int mimicBattleDataNo = 0 ;
			// The mimic battle id reported by the manager is resolved through the guild master,
			// and 0 is sent as mimicBattleID when no row matches.
			var guildMimicBattleData = Master.GuildBase.GetMimicBattleData_ByMimicBattleID( m_machingManager.mimicBattleID );
			if( guildMimicBattleData != null )
			{
				// 擬似バトルフラグを取得
				mimicBattleDataNo = guildMimicBattleData.guild_mimic_battle_id;
			}
			arg.Add( "mimicBattleID", mimicBattleDataNo );
			arg.Add( "isAIBattle", m_machingManager.isAI );

            // バトルシーンに遷移
            SceneChanger.Instance.Change( "Battle/VS", arg );
		}

        /// ---------------------------------------------------------------------
        /// マッチング失敗
        /// ---------------------------------------------------------------------
		private void OnFailed()
		{
			// カウントを止める
			m_uiBattleMatching.StopCount();

			// ロード待ち
			Menu_NowLoading.Instance.Deactive( true );

			// The Photon manager is terminated only after the player presses the dialog button.
			// The screen then returns to SortieReady with the original arguments.
			ScrambleDialogUtil.ShowCommonDialog_Simple( "通信エラー", "接続に失敗しました。", "戻る",
			() => {
				// マニュアル終了
				Scramble.Lib.Photon.PhotonManager.Instance.Term();

                // 遷移
                SceneChanger.Instance.Change( "SortieReady", m_arg );
			});
		}

		/// ---------------------------------------------------------------------
		/// マッチング切断
		/// ---------------------------------------------------------------------
		private void OnDisconnect()
		{
			// A disconnect is handled exactly like leaving the room, including the timeout check.
			OnExit();
		}

        /// ---------------------------------------------------------------------
		/// マッチング退会されたら部屋が無くなるので戻る
        /// ---------------------------------------------------------------------
		private void OnExit()
		{
			// カウントを止める
			m_uiBattleMatching.StopCount();

			// m_timeOut is true only when the last exit came from the countdown. The cancel
			// listener clears it, so a cancelled search returns without a dialog.
			if( m_timeOut )
			{
				// タイムアウトしたら
				ScrambleDialogUtil.ShowCommonDialog_Simple( "タイムアウト", "タイムアウトしました。", "戻る",
				() => {
					// 遷移
					SceneChanger.Instance.Change( "SortieReady", m_arg );
				});
			}
			else
			{
				// 遷移
				SceneChanger.Instance.Change( "SortieReady", m_arg );
			}
		}

		/// ---------------------------------------------------------------------
		/// 戻るをクリックしたら
		/// ---------------------------------------------------------------------
		public void OnClickBack()
		{
			// 接続している部屋から抜ける
			m_machingManager.Exit();

			// カウントを止める
			m_uiBattleMatching.StopCount();
		}


		// ==================================================================================================================================
		// インスペクタ
		// ==================================================================================================================================
		[SerializeField] MatchingManager		m_machingManager;
		[SerializeField] UIBattleMatching		m_uiBattleMatching;

		// ==================================================================================================================================
		// メンバ変数
		// ==================================================================================================================================
		int m_battleMode;
		int m_DeckNo;
		int m_StaticDeckId;
		Dictionary<string, object> m_arg;
		/// <summary>
		/// Set by the onTimeOut and onCancel listeners before they call Exit, and read by OnExit.
		/// </summary>
		bool m_timeOut;
    }


	///----------------------------------------------------------
	/// @brief	マッチング画面制御
	///----------------------------------------------------------
	public class UIBattleMatching : MonoBehaviour
	{
		// ==================================================================================================================================
		// publicメソッド
		// ==================================================================================================================================
		

		// ==================================================================================================================================
		// privateメソッド
		// ==================================================================================================================================
		/// ---------------------------------------------------------------------
		/// 決定した時の処理
		/// ---------------------------------------------------------------------
		private void Start()
		{
			// The button only relays to onCancel; the scene root's listener performs the actual
			// exit.
			m_cancelButton.onClick.AddListener( () => onCancel.Invoke() );
		}

		/// ---------------------------------------------------------------------
		/// セットアップ
		/// ---------------------------------------------------------------------
		public void Setup( Master.BattleMasterData battleMasterData )
		{
			// 動画再生
			m_movie.PlayMovie( Scramble.Lib.File.ResourceFile.GetFilePath( "OutGame/VS/vs_matching_bg.usm" ) );

			// 表示設定
			m_subTitle.text = battleMasterData.name;
			// The subtitle receives the master's name but is left hidden, while the title shows
			// the mode name.
			m_subTitle.gameObject.SetActive( false );
			m_title.text = battleMasterData.GetModeName();

			// 状態メッセージ
			SetStateText( Photon.PhotonMatchingFlow.MatchingState.CONNECT_SERVAR );
		}

		/// ---------------------------------------------------------------------
		/// カウント更新
		/// ---------------------------------------------------------------------
		IEnumerator UpdateCount()
		{
			// The countdown runs in whole seconds. After each one-second wait the counter drops
			// and is displayed, so the label reads 29, 28, down to 0. onTimeOut fires right after
			// 0 is shown, about 30 seconds after StartCount; the label text before the first tick
			// is not set here.
			int count = 30;

			while( 0 < count )
			{
				yield return new WaitForSeconds( 1.0f );

				count--;

				m_limitTime.text = count.ToString();
			}

			// タイムアウトした
			onTimeOut.Invoke();
		}

		/// ---------------------------------------------------------------------
		/// 縛り状態に応じたメッセージ
		/// ---------------------------------------------------------------------
		public void SetStateText( Photon.PhotonMatchingFlow.MatchingState state )
		{
			// States other than the five listed leave the current text unchanged, and the four
			// room states all share the "searching for an opponent" message.
			switch( state )
			{
				default:
				break;

				case Photon.PhotonMatchingFlow.MatchingState.CONNECT_SERVAR:
					m_stateText.text = "マッチング準備中...";
				break;
				
				// 部屋ゲット
				case Photon.PhotonMatchingFlow.MatchingState.GET_ROOMS:
				// 部屋参加
				case Photon.PhotonMatchingFlow.MatchingState.JOIN_ROOM:
				// 部屋作成
				case Photon.PhotonMatchingFlow.MatchingState.CREATE_ROOM:
				// 参加者待ち
				case Photon.PhotonMatchingFlow.MatchingState.WAITING:
					m_stateText.text = "対戦相手を探しています...";
				break;
			}
		}

		/// ---------------------------------------------------------------------
		/// 時間カウント開始
		/// ---------------------------------------------------------------------
		public void StartCount()
		{
			// The handle is kept so StopCount can stop this exact coroutine.
			m_countCoroutine = StartCoroutine( UpdateCount() );
		}

		/// ---------------------------------------------------------------------
		/// 時間カウント終了
		/// ---------------------------------------------------------------------
		public void StopCount()
		{
			// StopCount is called from several handlers and may run when no countdown is active.
			// The null check turns those calls into no-ops, and clearing the handle makes a second
			// call do nothing.
			if( m_countCoroutine != null )
			{
				StopCoroutine( m_countCoroutine );
				m_countCoroutine = null;
			}
		}

		// ==================================================================================================================================
		// インスペクタ
		// ==================================================================================================================================
		[SerializeField] Scramble.Lib.CRIWrapper.MovieAttacher	m_movie;
		[SerializeField] Button					m_cancelButton;
		[SerializeField] Text					m_title;
		[SerializeField] Text					m_subTitle;
		[SerializeField] Text					m_limitTime;
		[SerializeField] Text					m_stateText;

		// ==================================================================================================================================
		// イベント
		// ==================================================================================================================================
		public UnityEvent onTimeOut;		// タイムアウトした		
		/// <summary>
		/// onTimeOut is raised by UpdateCount and onCancel by the cancel button; the scene root
		/// subscribes to both in OnInit.
		/// </summary>
		public UnityEvent onCancel;			// 抜けた

		// ==================================================================================================================================
		// メンバ変数
		// ==================================================================================================================================
		Coroutine m_countCoroutine;
	}
}
