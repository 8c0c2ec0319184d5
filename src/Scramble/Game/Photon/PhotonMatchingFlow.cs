/*
 * Runs Photon matchmaking as a state machine on a coroutine owned by the PhotonManager. OnInit
 * fills a table that maps each state to a coroutine and starts UpdateMatchingState, which runs the
 * current state's coroutine to its end and then reads the state again. Each state picks the next
 * one by setting m_state. The usual path is connect, list rooms, then join a matching room or
 * create one, and wait until the room holds enough members. The parameter object decides which
 * rooms match, when to stop searching and which room options to use, while the setup, end and
 * create-failure callbacks report progress.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using Scramble.Game.Common;
using Scramble.Lib.Photon;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Photon
{
	/// <summary>
	/// Per-mode settings for the flow: subclasses supply the matching type, room options, member
	/// count, try count, wait time and room-matching rules, while the base class keeps the user and
	/// battle ids.
	/// </summary>
	public abstract class AbstractPhotonMatchingParam
	{
		/// <summary>
		/// In the flow, Normal searches and then creates, JoinOnly never creates, CreateOnly skips
		/// the search, and the already-in-room type only checks the room it is in.
		/// </summary>
		public enum MatchingType
		{
			Normal = 0,

			JoinOnly,

			CreateOnly,

			AlreayInRoom,
		}

		protected const string PARAM_NAME_MATCHING_TYPE = "MatchingType";

		protected const string PARAM_NAME_DATA_VER = "DataVer";

		protected const string PARAM_NAME_BATTLE_ID = "BattleId";

		protected const string PARAM_NAME_REPLAY_SERVER = "ReplayServerURL";

		public abstract MatchingType matchingType { get; }

		public string globalRoomId
		{
			get
			{
				// Built fresh on each read from the user id and the local time to the millisecond;
				// user 42 gives "42-" followed by 17 digits, so each creation attempt gets a new
				// name.
				return	this.userId.ToString() + "-" + GetTimeStamp();
			}
		}

		public abstract RoomOptions		myRoomOption { get; }

		public abstract byte			myRoomMembers { get; }

		public abstract int				matchTryCount { get; }

		public abstract float			matchWaitSecond { get; }

		protected int			userId { get; private set; }

		protected string		userIdString { get; private set; }

		protected int			battleId { get; private set; }

		protected RoomOptions	roomOption { get; set; }

		public AbstractPhotonMatchingParam( int userId, int battleId )
		{
			this.userId = userId;
			this.userIdString = userId.ToString();
			this.battleId = battleId;
		}

		protected static string GetTimeStamp()
		{
			return	System.DateTime.Now.ToString( "yyyyMMddHHmmssfff" );
		}

		public abstract RoomInfo GetMatchedRoomInfo( RoomInfo[] infoArray, int phase );
		public abstract bool IsMatchRoomInfo(RoomInfo info, int phase); 
		public abstract bool RotToCreateRoom( int phase );

		public virtual void ResetRoomCustomProperties() { return; }

		public int GetMyRoomBattleId()
		{
			Room room = PhotonNetwork.room;
			if( room != null )
			{
				object roomBattleId;
				// The BattleId property must hold a boxed int for this cast to succeed; having no
				// room or no such property gives 0.
				if( room.CustomProperties.TryGetValue( PARAM_NAME_BATTLE_ID, out roomBattleId ) )
				{
					return	(int)roomBattleId;
				}
			}
			return	0;
		}
	}

	public class PhotonMatchingFlow : AbstractPhotonMatchingLogic
	{
		public enum MatchingState
		{
			NONE,			//なし

			CONNECT_SERVAR,	//サーバ接続

			GET_ROOMS,		//該当バトルの部屋検索

			JOIN_ROOM,		//該当バトルの部屋入室

			CREATE_ROOM,	//部屋作成

			REMAKE_ROOM,	//部屋作り直し

			WAITING,		//相手待ち

			LEAVE_ROOM,		//部屋退室

			ERROR,			//エラー

			MAX,
		}
		private float m_searchPassTime;

		private AbstractPhotonMatchingParam m_param;
		private RoomInfo	m_matchedRoomInfo;
		private int m_createRoomCount;

		private PhotonManager		m_manager;
		private MatchingState		m_state;
		private Func< IEnumerator >[]	m_stateFunction;
		private Action				m_onStateEndCallback;
		private Coroutine			m_machingStateUpdater;
		private Action m_onSetupCompleteCallBack;
		private Action m_createRoomFailedCallback;

		private bool				m_isCreateRoom;

		public PhotonMatchingFlow( AbstractPhotonMatchingParam matchingParam, Action SetupCompleteCallback, Action createRoomFailedCallback)
		{
			this.m_param = matchingParam;
			this.m_onSetupCompleteCallBack = SetupCompleteCallback;
			this.m_createRoomFailedCallback = createRoomFailedCallback;
		}

		public AbstractPhotonMatchingParam param
		{
			get { return this.m_param; }
		}

		public MatchingState state
		{
			get { return this.m_state; }
		}

		public bool isCreateRoom
		{
			get { return this.m_isCreateRoom; }
		}

		protected override void OnInit( PhotonManager manager, Action onEndedCallback )
		{
			this.m_manager				= manager;
			this.m_onStateEndCallback	= onEndedCallback;

			if( this.m_param.matchingType != AbstractPhotonMatchingParam.MatchingType.AlreayInRoom )
			{
				manager.Init();
				manager.SetMaxRoomPlayerCount( this.m_param.myRoomMembers );
			}

			// Sized to MAX so each state value can index it; NONE, ERROR and MAX have no entry,
			// and the updater just waits a frame while in those states.
			this.m_stateFunction									= new Func<IEnumerator>[(int)MatchingState.MAX];
			this.m_stateFunction[(int)MatchingState.CONNECT_SERVAR]	= this.State_ConnectServer;
			this.m_stateFunction[(int)MatchingState.GET_ROOMS]		= this.State_GetRooms;
			this.m_stateFunction[(int)MatchingState.JOIN_ROOM]		= this.State_JoinRoom;
			this.m_stateFunction[(int)MatchingState.CREATE_ROOM]	= this.State_CreateRoom;
			this.m_stateFunction[(int)MatchingState.REMAKE_ROOM]	= this.State_RemakeRoom;
			this.m_stateFunction[(int)MatchingState.WAITING]		= this.State_Waiting;
			this.m_stateFunction[(int)MatchingState.LEAVE_ROOM]		= this.State_LeaveRoom;
			// The coroutine runs on the manager, so it stops if the manager's object is
			// deactivated or destroyed, and OnTerm has to stop it through the same manager.
			this.m_machingStateUpdater = this.m_manager.StartCoroutine( this.UpdateMatchingState() );

			this.ChangeState( MatchingState.CONNECT_SERVAR );
		}

		protected override void OnTerm()
		{
			if( this.m_manager != null && this.m_machingStateUpdater != null )
			{
				this.m_manager.StopCoroutine( this.m_machingStateUpdater );
			}
			this.m_machingStateUpdater = null;
		}

		public void BreakMatchingLogic()
		{
		}

		protected override void OnUpdate()
		{
		}











		private void ChangeState( MatchingState state )
		{
			this.m_state = state;
		}

		private void RetryCreateRoom()
		{
			this.m_manager.LeaveRoom();
			this.m_state = MatchingState.CREATE_ROOM;
		}

		private IEnumerator UpdateMatchingState()
		{
			for ( ; ; )
			{
				int state = (int)this.m_state;
				// A state coroutine that ends without setting a new state is simply started again
				// on the next pass.
				if( this.m_stateFunction[state] == null )
				{
					yield return null;
					continue;
				}
				yield return this.m_stateFunction[state]();
			}
		}

		private IEnumerator State_ConnectServer()
		{
			yield return Apis.Api_GetPhotonSettings();

			if( this.m_param.matchingType == AbstractPhotonMatchingParam.MatchingType.AlreayInRoom )
			{
				// The already-in-room path succeeds only if the joined room holds exactly
				// myRoomMembers players; otherwise the end callback runs and the flow parks in
				// ERROR.
				if( this.m_manager.GetStatus() != PhotonManager.eStatus.JoinedRoom )
				{
					this.m_onStateEndCallback();
					this.ChangeState( MatchingState.ERROR );
				}
				else
				{
					var room = this.m_manager.GetJoinedRoomInfo();
					if( room == null || this.m_param.myRoomMembers != room.PlayerCount )
					{
						this.m_onStateEndCallback();
						this.ChangeState( MatchingState.ERROR );
					}
					else
					{
						this.m_onSetupCompleteCallBack();
						this.ChangeState( MatchingState.WAITING );
					}
				}
				yield break;
			}

			//切断中のフレームも有るっぽいので保険で.
			if( this.m_manager.GetStatus() == PhotonManager.eStatus.JoinedRoom ) 
			{
				// This is overwritten by GET_ROOMS below if the lobby connection succeeds.
				this.ChangeState( MatchingState.WAITING );
			}
			
			yield return Apis.Api_GetBattleAuthenticationKey();

			if( !this.m_manager.ConnectLobby( ServerURL.GetPhotonGameVersion() ) )
			{
				// The failure paths here report the end without changing state, so CONNECT_SERVAR
				// is run again on the next pass.
				this.m_onStateEndCallback();
				yield break;
			}

			//コールバックの処理が終わるまで1フレ待つ.
			yield return null;

			while( this.m_manager.GetStatus() == PhotonManager.eStatus.ConnectingServer ) { yield return null; }
			if( this.m_manager.GetLastError() != PhotonManager.eError.Success )
			{
				this.m_onStateEndCallback();
				yield break;
			}
			// The setup callback runs after the state is set, so a caller reacting to it already
			// sees GET_ROOMS and may switch to CREATE_ROOM through SetState_CreateRoom.
			this.ChangeState( MatchingState.GET_ROOMS );
			
			this.m_onSetupCompleteCallBack();
			yield break;
		}

		private IEnumerator State_GetRooms()
		{
			if( this.m_param.matchingType == AbstractPhotonMatchingParam.MatchingType.CreateOnly )
			{
				this.ChangeState( MatchingState.CREATE_ROOM );
				yield break;
			}
			// The phase i counts from 1 and is passed to the parameter object for both room
			// matching and the decision to stop searching.
			for( int i = 1 ; i <= this.m_param.matchTryCount ; i ++ )
			{
				RoomInfo[] roomList = this.m_manager.GetRoomList();

				int waitTime = ConstantMasterData.GetPhotonRoomListWaitTime();

				//roomlistが空だった場合の処理
				for (int waitingCounter = 0; waitingCounter < waitTime; waitingCounter++)
				{
					// An empty list is polled once a second, up to the wait from master data; with
					// a wait of 3, an empty lobby costs about 3 seconds before the search falls
					// through to room creation.
					if (roomList == null || roomList.Length == 0)
					{
						yield return new WaitForSeconds(1f);
						roomList = this.m_manager.GetRoomList();
					}
					else
						break;
				}

				if (roomList == null || roomList.Length == 0)
					break;

				this.m_matchedRoomInfo = this.m_param.GetMatchedRoomInfo ( roomList, i );

				// A full room is not joined even if it matches.
				if( this.m_matchedRoomInfo != null && this.m_matchedRoomInfo.PlayerCount < this.m_matchedRoomInfo.MaxPlayers )
				{
					this.ChangeState( MatchingState.JOIN_ROOM );
					yield break;
				}
				
				if( this.m_param.RotToCreateRoom( i ) )
				{
					break;
				}

				// 状態が非同期のケース.
				yield return new WaitForSeconds( this.m_param.matchWaitSecond );
				PhotonManager.eStatus status = this.m_manager.GetStatus();
				// After the wait, the search stops if the connection dropped or the state was
				// changed from outside, for example by SetState_CreateRoom or LeaveRoom.
				if( status != PhotonManager.eStatus.ConnectedServer || this.m_state != MatchingState.GET_ROOMS )
				{
					yield break;
				}
			}

			// JoinOnly leaves the state at GET_ROOMS, so the whole search starts again.
			if( this.m_param.matchingType != AbstractPhotonMatchingParam.MatchingType.JoinOnly )
			{
				this.ChangeState( MatchingState.CREATE_ROOM );
			}
			yield break;
		}

		private IEnumerator State_JoinRoom()
		{
			this.m_isCreateRoom = false;
			//判別に使うルームの名前
			var roomName = this.m_matchedRoomInfo.Name;

			// A failed join, whether refused at once or reported later by the manager, falls back
			// to creating a room.
			if( !this.m_manager.JoinRoom( roomName ) ){
				this.ChangeState( MatchingState.CREATE_ROOM );
				yield break;
			}

			for( ; ; )
			{
				PhotonManager.eStatus status = this.m_manager.GetStatus();
				if( status != PhotonManager.eStatus.JoiningRoom && status != PhotonManager.eStatus.ConnectedServer )
				{
					break;
				}
				yield return null;
			}
			if( this.m_manager.GetLastError() != PhotonManager.eError.Success )
			{
				this.ChangeState( MatchingState.CREATE_ROOM );
				yield break;
			}

			this.ChangeState( MatchingState.WAITING );
			yield break;
		}

		private IEnumerator State_CreateRoom()
		{
			//試行回数制限を超えている場合は何もしない.
			if( this.m_createRoomCount >= GameDefines.MATCHING_TRIAL_COUNT)
			{
				// m_createRoomCount rises only in REMAKE_ROOM, so this limit counts creation
				// timeouts, not other failures.
				this.m_createRoomFailedCallback();
				yield break;
			}

			// Manager-level failures end the flow through the end callback instead of retrying.
			if( !this.m_manager.CreateRoom( this.m_param.globalRoomId, m_param.myRoomOption, null ) )
			{
				this.m_isCreateRoom	= false;
				this.m_onStateEndCallback();
				yield break;
			}

			for( ; ; )
			{
				PhotonManager.eStatus status = this.m_manager.GetStatus();
				if( status != PhotonManager.eStatus.CreatingRoom && status != PhotonManager.eStatus.ConnectedServer )
				{
					break;
				}

				// 時間積算型の場合.
				this.m_searchPassTime	+= Time.deltaTime;
				if( this.m_searchPassTime >= 5f )
				{
					this.m_searchPassTime	= 0f;
					//タイムアウトしていたら部屋を作り直す.
					this.m_state = MatchingState.REMAKE_ROOM;
					yield break;
				}

				yield return null;
			}
			if( this.m_manager.GetLastError() != PhotonManager.eError.Success )
			{
				this.m_isCreateRoom	= false;
				this.m_onStateEndCallback();
				yield break;
			}

			// Only this path marks the local player as the room's creator; joining clears the
			// flag.
			this.m_isCreateRoom	= true;
			this.ChangeState( MatchingState.WAITING );
		}

		private IEnumerator State_RemakeRoom()
		{
			//退室処理.
			this.m_manager.LeaveRoom();
			//退出したら作成試行回数+.
			m_createRoomCount++;
			yield return new WaitForSeconds( 0.3f );
			this.m_state	= MatchingState.CREATE_ROOM; // 作り直し
			yield break;
		}



		private IEnumerator State_Waiting()
		{
			float	waitTime	= 0f;
			for( ; ; )
			{
				Room info = this.m_manager.GetJoinedRoomInfo();
				// Once enough members are present, the room is closed so that no further players
				// can join.
				if( info != null && this.m_param.myRoomMembers <= info.PlayerCount )
				{
					info.IsOpen	= false;
					break;
				}
				if( this.m_manager.GetLastError() != PhotonManager.eError.Success )
				{
					this.m_onStateEndCallback();
					yield break;
				}
				waitTime	+= Time.deltaTime;
				yield return new WaitForSeconds( 0.1f );
			}
			for( ; ; )
			{
				if( this.m_manager.IsInRoom() )
				{
					break;
				}
				if( this.m_manager.GetLastError() != PhotonManager.eError.Success )
				{
					this.m_onStateEndCallback();
					yield break;
				}
				yield return null;
			}
			// Waits until the manager reports being in the room, then signals the end of matching.
			this.m_onStateEndCallback();
			yield break;
		}

		private IEnumerator State_LeaveRoom()
		{
			this.m_manager.LeaveRoom();
			yield break;
		}

		public void LeaveRoom()
		{
			this.ChangeState ( MatchingState.LEAVE_ROOM );
		}

		public string GetRoomName( bool isAi )
		{
			// AI matches and a missing joined room both give an empty name.
			if( isAi ) { return string.Empty; }
			string roomName = string.Empty;
			Room room = this.m_manager.GetJoinedRoomInfo();
			if( room != null ) { roomName = room.Name; }
			return roomName;
		}

		public void SetState_CreateRoom()
		{
			// Takes effect only while still searching, so a join or creation already under way is
			// not interrupted.
			if( this.m_state == MatchingState.GET_ROOMS )
			{
				this.ChangeState ( MatchingState.CREATE_ROOM );
			}
		}
	}
}
