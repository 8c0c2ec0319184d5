/*
 * Connects to the Photon lobby and resolves room-ID requests, driven by a PlayMaker state machine:
 * Photon callbacks and local checks either send named events to m_fsm or force it into named
 * states, and the state handlers below react. StartCR forces Connecting and runs ConnectLobbyCR.
 * That fetches Photon settings, stops early when already connected or inside a room, fetches an
 * authentication key unless one is in progress or done, and then asks PhotonManager to join the
 * lobby. Outside callers only record a request in m_type through TrySearchRoom or TryCreateRoom,
 * and InLobbyLoop turns that request into SEARCH_ROOM or CREATE_ROOM. m_startTime is reset on each
 * connect attempt and compared with the 25-second limit in CheckTimeOut, and outcomes leave
 * through the public UnityEvents.
 */
using Scramble.Game;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Photon;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace Scramble.Game.Battle.Top
{


    public class LobbyManager : global::Photon.PunBehaviour
    {
        #region Inspecter
        /// <summary>
        /// Only has states set and events sent by this class, so the state names (Connecting,
        /// InLobby, ReConnected) and event names used here must match those defined in the machine.
        /// </summary>
        [SerializeField]
        private PlayMakerFSM m_fsm;
        #endregion // Inspecter

        // ------------------------------------------------

        #region Variable
        public enum eType
        {
            /// <summary>
            /// Pending request set by TryCreateRoom; FoundRoom and CreateRoom do not clear it, only
            /// NotFoundRoom, SendEventNotReconnect and resetType do.
            /// </summary>
            CreateRoom,
            SearchRoom,
            /// <summary>
            /// No pending request: timeouts and disconnects then skip dialogs and listeners and go
            /// straight to NOT_RECONNECT.
            /// </summary>
            None,
        }

        /// <summary>
        /// Concrete subclass so a string-carrying event can be a serialized field; it carries the
        /// generated room ID.
        /// </summary>
        public class CreateRoomEvent : UnityEvent<string> { }

        /// <summary>
        /// Pending request; it is cleared by FoundRoom, NotFoundRoom, SendEventNotReconnect and
        /// resetType.
        /// </summary>
        private eType m_type = eType.None;
        /// <summary>
        /// Room ID being searched for; when empty, SearchRoomCR sends NOT_EXIST_ROOM at once and
        /// NotFoundRoom does no retries.
        /// </summary>
        private string m_tryJoinRoomId = string.Empty;
        /// <summary>
        /// Set when Photon delivers a room list and cleared at the start of each search.
        /// </summary>
        private bool m_roomListDirty;

        /// <summary>
        /// For onTimeouted and onDisconnected only persistent (Inspector) listeners are counted
        /// when choosing between invoking them and the built-in handling, so listeners added in
        /// code alone do not switch that choice.
        /// </summary>
        public   UnityEvent  		onFoundRoom;
        public   UnityEvent         onTimeouted;
        public   UnityEvent         onDisconnected;
        public   UnityEvent         onNotFoundRoom;
        public   CreateRoomEvent    onCreateRoom        = new CreateRoomEvent();

		/// <summary>
		/// Real time since startup at the last connect attempt, the base for the 25-second timeout;
		/// real time is unaffected by Time.timeScale.
		/// </summary>
		private float m_startTime;
		/// <summary>
		/// True only while the authentication key request runs, so CheckTimeOut stays silent during
		/// it.
		/// </summary>
		private bool m_ignoreTimeOut;
        
        /// <summary>ルーム検索でルーム破綻が起こった時のルーム検索リトライ待機時間</summary>
        public int searchRoom_RetryWaitTime { get; set; }

        /// <summary>ルーム検索でルーム破綻が起こった時のルーム検索リトライ回数</summary>
        public int searchRoom_RetryTimes { get; set; }

        /// <summary>ルーム検索でルーム破綻が起こった時のルーム検索リトライをカウントするプロパティ</summary>
        private int searchRoomTimes = 0;

        /// <summary>リトライ処理の連打を防止するためのフラグ</summary>
        private bool isDelayProcessRetry = false;

        /// <summary> TimeOut判定時間 </summary>
        private readonly float m_timeOutTime = 25f;
		#endregion // Variable

        // ------------------------------------------------

        #region Function
        private void Start()
        {
			PhotonManager.Instance.Init();
        }

        /// <summary>
        /// Entry point used by the scene; the clock is restarted after the connect sequence, so the
        /// 25 seconds count from after the lobby join was requested.
        /// </summary>
        public System.Collections.IEnumerator StartCR()
        {
            m_fsm.SetState( "Connecting" );
			PhotonNetwork.logLevel = PhotonLogLevel.Informational;
            yield return StartCoroutine( ConnectLobbyCR() );
            StartConnectTime();
        }

		//──────────────────────────────────

		/// <summary>
		/// Typeリセット用（開発用）
		/// </summary>
		[ContextMenu("Reset Type")]
		public void resetType()
		{
			m_type = eType.None;
		}

		//──────────────────────────────────
		// Private
		//──────────────────────────────────
		private string GenerateRoomName()
		{
			// Five characters drawn from the digits 1 to 9 (zero is excluded), so there are 9^5 =
			// 59049 possible names, for example 48213.
			var source = "123456789";
			var sb = new StringBuilder( 5 );
			var random = new System.Random();
			for( var i = 0; i < 5; i++ )
			{
				var index = random.Next( source.Length );
				var ch = source[index];
				sb.Append( ch );
			}
			return sb.ToString();
		}


		/// <summary>
		/// Compares a fresh name with the RoomName custom property of each listed room and recurses
		/// to draw again on a match, so the returned ID is not in the current list; rooms without
		/// that property are ignored.
		/// </summary>
		private string GetCreateRoomId()
        {
            RoomInfo[] roomList = PhotonManager.Instance.GetRoomList();
            string id = GenerateRoomName();
            foreach (var item in roomList)
            {
                object value;
                if ( item.CustomProperties.TryGetValue( "RoomName", out value ) )
                {
                    if ((string)value == id)
                    {
                        return GetCreateRoomId();
                    }
                }
            }
            return id;
        }
        #endregion // Function

        // ------------------------------------------------
        private void SendEventDisconnect()
		{
			m_fsm.SendEvent( "DISCONNECT" );
		}
		/// <summary>
		/// Shows the connecting indicator only when a request is pending, then asks the machine to
		/// reconnect; it is also the retry callback of the timeout dialog.
		/// </summary>
		private void SendEventReconnect()
		{
			if( m_type != eType.None ) {
				Menu_NowLoading.Instance.Setup_Connecting();
			}
			m_fsm.SendEvent( "RECONNECT" );
		}
		/// <summary>
		/// Clearing m_type here is what stops NotReconnectLoop from triggering reconnects again.
		/// </summary>
		private void SendEventNotReconnect()
		{
			m_type = eType.None;
			Menu_NowLoading.Instance.Deactive_Connecting( true );
			m_fsm.SendEvent( "NOT_RECONNECT" );
		}

		private void StartConnectTime()
		{
			m_startTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Has a side effect: when connected it forces the InLobby state, so any caller that only
		/// wants to check also moves the machine.
		/// </summary>
		private bool CheckIsInLobby()
		{
			if( PhotonManager.Instance.IsConnected() )
			{
				m_fsm.SetState( "InLobby" );
				return true;
			}
			return false;
		}


		/// <summary>
		/// Being connected wins over the timer, then the auth flag suppresses it; for example, with
		/// a start at 10.0 s and no connection, a check at 35.1 s sends TIMEOUT (25.1 &gt; 25)
		/// while one at 34.9 s does not.
		/// </summary>
		private void CheckTimeOut()
		{
			if( CheckIsInLobby() ) return;
			if( m_ignoreTimeOut ) return;
			if( Time.realtimeSinceStartup - m_startTime > m_timeOutTime )
			{
				m_fsm.SendEvent( "TIMEOUT" );
			}
		}

        private void SearchRoom()
        {
            StartCoroutine(SearchRoomCR());
        }

        /// <summary>
        /// Polls the room list once per second, for at most GetPhotonRoomListWaitTime seconds,
        /// until it is non-empty; for example, with a wait time of 3 and a list arriving within the
        /// first second, one wait passes before matching. The first matching room sends EXIST_ROOM,
        /// and no match sends NOT_EXIST_ROOM.
        /// </summary>
        private System.Collections.IEnumerator SearchRoomCR()
        {
            m_roomListDirty = false;
            if (!string.IsNullOrEmpty(m_tryJoinRoomId))
            {
                RoomInfo[] roomList = PhotonManager.Instance.GetRoomList();
                int waitTime = Master.ConstantMasterData.GetPhotonRoomListWaitTime();
                for (int i = 0; i < waitTime; ++i)
                {
                    if (roomList == null || roomList.Length == 0)
                    {
                        yield return new WaitForSeconds(1.0f);
                        roomList = PhotonManager.Instance.GetRoomList();
                    }
                    else
                    {
                        break;
                    }
                }
                
                PhotonMatchingParamRoomMatch param = new PhotonMatchingParamRoomMatch(0, false, false, m_tryJoinRoomId, MatchingManager.eRule.None, 0, 0);
                foreach (var item in roomList)
                {
                    if (param.IsMatchRoomInfo(item, 0))
                    {
                        m_fsm.SendEvent("EXIST_ROOM");
                        yield break;
                    }
                }
            }
            m_fsm.SendEvent("NOT_EXIST_ROOM");
        }

		/// <summary>
		/// Non-coroutine wrapper so plain handlers can start the connect sequence.
		/// </summary>
		private void ConnectLobby()
		{
            StartCoroutine(ConnectLobbyCR());
		}
		public System.Collections.IEnumerator ConnectLobbyCR()
		{
            // フォアグラウンド中なら、対戦用トークンを取りに行く
            yield return StartCoroutine(Apis.Api_GetPhotonSettings());

            // Lobby入ってる可能性がある
            if( CheckIsInLobby() )
            {
                yield break;
			}

            // Room入ってる、通信対戦中の場合はLobby関係を一切いじらいない
            if (PhotonManager.Instance.GetStatus() == PhotonManager.eStatus.JoinedRoom)
            {
                yield break;
            }

            // A key is requested only when the client is neither Authenticating nor Authenticated,
            // since authentication is then already under way or done.
            if (PhotonNetwork.connectionStateDetailed != ClientState.Authenticated && PhotonNetwork.connectionStateDetailed != ClientState.Authenticating)
            {
                // 認証中にTimeOutのアナウンスをしないようにフラグを上げ、完了時点で下す
                m_ignoreTimeOut = true;
                // AuthenticationKeyを取得する際のトークンだけ使いまわしてはいけない。
                yield return StartCoroutine(Apis.Api_GetBattleAuthenticationKey());
                m_ignoreTimeOut = false;
            }

            // Restarts the timeout clock after the API calls, so their duration is not counted;
            // the one-second wait that follows is counted.
            StartConnectTime();
			yield return new WaitForSeconds( 1 );
            {
                // ロビーに入る
                if (!PhotonManager.Instance.ConnectLobby(ServerURL.GetPhotonGameVersion()))
                {
                    // A refused join request is handled like a lost connection, through the
                    // DISCONNECT event.
                    SendEventDisconnect();
                    yield break;
                }
            }
		}

		/// <summary>
		/// Hides the indicator and resets PhotonManager but sends no machine event, so callers
		/// follow it with SendEventNotReconnect.
		/// </summary>
		private void Disconnect()
		{
			Menu_NowLoading.Instance.Deactive_Connecting( true );
			PhotonManager.Instance.Init();
		}

        /// <summary>
        /// Entering Connecting gives the attempt a fresh 25 seconds.
        /// </summary>
        private void Connecting()
		{
			StartConnectTime();
        }
		private void Connected()
		{
		}
		private void JoinedLobby()
		{
		}

		private void RoomListUpdate()
		{
		}


		//------------------------------------
		// Loop
		//------------------------------------
		private void InLobbyLoop()
		{
			// On a lost connection the machine drops back to Connecting with a fresh clock; it
			// reconnects from PeerCreated, Authenticating or Authenticated, and any other client
			// state sends DISCONNECT.
			if( !PhotonManager.Instance.IsConnected() )
			{
				StartConnectTime();
				m_fsm.SetState( "Connecting" );
				if( PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated
					|| PhotonNetwork.connectionStateDetailed == ClientState.Authenticating
					|| PhotonNetwork.connectionStateDetailed == ClientState.Authenticated )
                {
				    ConnectLobby();
                }
                else
                {
					SendEventDisconnect();
                }
			}

			// m_type is not cleared here, so each run with a request still pending sends its event
			// again.
			if( m_type == eType.SearchRoom )
			{
				m_fsm.SendEvent( "SEARCH_ROOM" );
			}
            else if (m_type == eType.CreateRoom)
            {
                m_fsm.SendEvent("CREATE_ROOM");
            }
        }
		/// <summary>
		/// This and RetrySearchRoom start the same search coroutine.
		/// </summary>
		private void TrySearchRoom()
		{
			SearchRoom();
		}
        private void RetrySearchRoom()
        {
            SearchRoom();
        }

		private void TryRoomListUpdate()
		{
			m_fsm.SendEvent( "ROOMLIST_UPDATE" );
		}

        /// <summary>
        /// The clock is reset here and again inside ConnectLobbyCR after its API calls.
        /// </summary>
        private void Reconnect()
		{
			StartConnectTime();
			ConnectLobby();
		}


		private void NotReconnectLoop()
		{
			if( m_type != eType.None ) {
				SendEventReconnect();	// 意図せずDisconnect中にリスナーが切れることを防止
			}
		}
		/// <summary>
		/// With a request pending, a client that is connected is moved to InLobby instead.
		/// Otherwise persistent onDisconnected listeners take over, and only when there are none
		/// does it reset and send NOT_RECONNECT. With nothing pending it resets and sends
		/// NOT_RECONNECT.
		/// </summary>
		private void Disconnected()
		{
			if( m_type != eType.None ) {
				if( CheckIsInLobby() ) { return; } // <= 致し方無しの為の対処
				if( onDisconnected.GetPersistentEventCount() == 0 )
				{
                    Disconnect();
                    SendEventNotReconnect();
				}
				else
				{
					onDisconnected.Invoke();
				}
			}
			else
			{
				Disconnect();
				SendEventNotReconnect();
			}
		}
		/// <summary>
		/// With a request pending and no persistent listener, it shows a retry/back dialog wired to
		/// SendEventReconnect and SendEventNotReconnect. With nothing pending it skips the dialog.
		/// </summary>
		private void TimeOuted()
		{
			if( m_type != eType.None ) {
				if( onTimeouted.GetPersistentEventCount() == 0 )
				{
					Menu_NowLoading.Instance.Deactive_Connecting( true );
					ScrambleDialogUtil.ShowTwoLineDialog( "タイムアウトしました。", "再接続", "戻る", SendEventReconnect, SendEventNotReconnect );
				}
				else
				{
					onTimeouted.Invoke();
				}
			}
			else
			{
				Menu_NowLoading.Instance.Deactive_Connecting( true );
				SendEventNotReconnect();
			}
		}

		/// <summary>対戦相手が見つからなかった場合の処理（APIからの入力時のみ）</summary>
		private void NotFoundRoom()
		{
            // ルーム破綻でルーム検索がNotFoundRoomを検知した場合は、
            // 検索を規定回数分、すべて実行できるまで検索を繰り返す。
            if (!string.IsNullOrEmpty(m_tryJoinRoomId))
            {
                // Misses are counted: with searchRoom_RetryTimes at 3, the first three misses
                // retry (count 0 to 3), and the fourth resets the counter and falls through to the
                // dialog.
                if (searchRoomTimes >= searchRoom_RetryTimes)
                {
                    searchRoomTimes = 0;
                    isDelayProcessRetry = false;
                }
                else
                {
                    // The count rises only when the delayed action runs, and the early return
                    // keeps m_type at SearchRoom so the lobby loop searches again.
                    StartCoroutine(this.DelayProcessRetry(searchRoom_RetryWaitTime, ()=> {
                        searchRoomTimes++;
                        TrySearchRoom(m_tryJoinRoomId, true);
                    }));
                    return;
                }
            }

			m_type = eType.None;
			Menu_NowLoading.Instance.Deactive_Connecting( true );
			// onNotFoundRoom listeners run when the dialog is closed, not when it opens.
			ScrambleDialogUtil.ShowCommonDialog_Simple( "ID入力結果", "ルームが見つかりませんでした。", "閉じる", onNotFoundRoom.Invoke );
		}


        /// <summary>指定秒待機後に処理を実行させるコルーチン</summary>
        /// <param name="delaySeconds">遅延時間(s)</param>
        /// <param name="delayAction">実行させる処理</param>
        private System.Collections.IEnumerator DelayProcessRetry(float delaySeconds, System.Action delayAction)
        {
            // One delayed retry at a time: a call made during the wait exits at once and its
            // action is dropped.
            if (isDelayProcessRetry)
            {
                yield break;
            }

            isDelayProcessRetry = true;
            // 実行前に待機時間
            yield return new WaitForSeconds(delaySeconds);
            // 更新があった場合の処理
            if (delayAction != null)
            {
                delayAction();
            }
            // The action calls TrySearchRoom with isRetry true, which leaves this flag alone, so
            // it is cleared here.
            isDelayProcessRetry = false;
        }

        /// <summary>対戦相手を見つけた場合の処理（APIからの入力時のみ）</summary>
        private void FoundRoom()
		{
			// The request is cleared and the state returned to InLobby only after the listeners
			// run, so the loop stops searching.
			Menu_NowLoading.Instance.Deactive_Connecting( true );
			onFoundRoom.Invoke();
			m_type = eType.None;
			m_fsm.SetState( "InLobby" );
        }

        /// <summary>対戦相手を見けた場合の処理（対戦相手の検索すらしてない）</summary>
        private void CreateRoom()
        {
            // The ID passed to listeners is freshly generated and absent from the current room
            // list; m_type is left at CreateRoom.
            Menu_NowLoading.Instance.Deactive_Connecting(true);
            onCreateRoom.Invoke(GetCreateRoomId());
        }
        //------------------------------------------------
        // PhotonCallback
        //------------------------------------------------
        public override void OnConnectedToPhoton()
		{
			base.OnConnectedToPhoton();
			// Photon callbacks become named events here; every failure-type callback below, and
			// leaving the lobby, sends DISCONNECT.
			m_fsm.SendEvent( "CONNECT" );
		}
		public override void OnJoinedLobby()
		{
			base.OnJoinedLobby();
			m_fsm.SendEvent( "JOIN_LOBBY" );
		}
		public override void OnReceivedRoomListUpdate()
		{
			base.OnReceivedRoomListUpdate();
			// The dirty flag is set before the event is sent.
			m_roomListDirty = true;
            m_fsm.SendEvent("ROOMLIST_UPDATE");
		}

		public override void OnFailedToConnectToPhoton( DisconnectCause cause )
		{
			base.OnFailedToConnectToPhoton( cause );
			SendEventDisconnect();
		}
		public override void OnDisconnectedFromPhoton()
		{
			base.OnDisconnectedFromPhoton();
			SendEventDisconnect();
		}
		public override void OnPhotonMaxCccuReached()
		{
			base.OnPhotonMaxCccuReached();
			SendEventDisconnect();
		}
		public override void OnConnectionFail( DisconnectCause cause )
		{
			base.OnConnectionFail( cause );
			SendEventDisconnect();
		}
		public override void OnCustomAuthenticationFailed( string debugMessage )
		{
			base.OnCustomAuthenticationFailed( debugMessage );
			SendEventDisconnect();
		}
		public override void OnLeftLobby()
		{
			base.OnLeftLobby();
			SendEventDisconnect();
		}

        #region 外部から参照されているメソッド

        /// <summary>外部参照：対戦相手を探しにいく(API対戦の時のみの)</summary>
        public void TrySearchRoom(string roomId, bool isRetry = false)
        {
            // A fresh request resets the retry count and the delay flag; retries keep both so
            // NotFoundRoom can count attempts.
            if (!isRetry)
            {
                this.searchRoomTimes = 0;
                isDelayProcessRetry = false;
            }
            Menu_NowLoading.Instance.Setup_Connecting();
            m_tryJoinRoomId = roomId;
            // Only records the request; the search starts when InLobbyLoop sees SearchRoom.
            m_type = eType.SearchRoom;
        }

        /// <summary>外部参照：対戦相手なんて探さないから、ロビーに入ったら勝手に作ってくれ</summary>
        public void TryCreateRoom()
        {
            // When connected, CheckIsInLobby has already forced InLobby, so setting the flag is
            // enough for the loop to send CREATE_ROOM.
            if (CheckIsInLobby())
            {
                // 一応ガードつけておく・対戦相手の検索をしないフラグを立てる
                m_type = eType.CreateRoom;
                return;
            }
            Menu_NowLoading.Instance.Setup_Connecting();
            m_type = eType.CreateRoom;
            StartConnectTime();
            // When not connected, the clock restarts and the machine is put into ReConnected with
            // the request left pending.
            m_fsm.SetState("ReConnected");
        }
        #endregion
    }
}//namespace
