/*
 * Drives Photon matchmaking for a battle, from entering a room through exchanging player data and
 * deck choices to calling the battle start API. Init, InitRoomMatch or InitSingleEventMatch builds
 * a matching parameter object and hands it to InitInternal. InitInternal creates the
 * PhotonMatchingFlow, decides whether this is an AI battle, and starts PhotonManager's matching
 * logic. The private step methods then report progress to the PlayMaker FSM with events such as
 * NEXT, BACK, ERROR and EXIT_OPPONENT, and Update copies the flow's state into the FSM every
 * frame. Players publish their data as JSON room properties named Player_{actorId} and send their
 * deck choices as SelectDeck Photon events. GameStart calls the start API and fires onComplete,
 * while Photon callbacks turn failures and departures into onFailed, onLeftRoom or FSM events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using HutongGames.PlayMaker;
using Norberex.BaseSystem.Http;
using Scramble.Game.Battle;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;
using Scramble.InGame.PhotonCommand;
using Scramble.Game.Photon;
using Scramble.Game.Sound;

namespace Scramble.Game.Battle.Matching {
	using Room = global::Room;
	using SelectDeck = Scramble.InGame.PhotonCommand.SelectDeck;
	/// <summary>
	/// Registers for raw Photon events in Awake and overrides the PunBehaviour callbacks, so
	/// incoming commands and connection changes both update the shared fields that the step methods
	/// poll.
	/// </summary>
	public class MatchingManager : global::Photon.PunBehaviour {
		/// <summary>
		/// Seconds of accumulated frame time that GetOpponentData waits for another actor's Player_
		/// property before it sends ERROR.
		/// </summary>
		private const float OPONENT_DATA_TIMEOUT_SEC = 5;
		/// <summary>
		/// In room matches, both deck choices must stay valid for this many seconds before NEXT is
		/// sent, so a last-moment change of deck by the opponent can still cancel the start.
		/// </summary>
		private const float SYNC_SELECT_DECK_WAIT_SEC = 0.5f;

		/// <summary>
		/// Carries the opponent's latest SelectDeck payload whenever one arrives from another
		/// actor.
		/// </summary>
		public class ChangeReadyEvent : UnityEvent<SelectDeck> { }
		public class JoinOpponentEvent : UnityEvent<BattleUserData> { }
		/// <summary>
		/// Carries the room id and rule; onCreateRoomFailed uses it with a null id and eRule.None.
		/// </summary>
		public class RoomEvent : UnityEvent<string, eRule> { }

		[Serializable]
		public enum BattleType
		{
			normal = 0,
			simulation = 1,
			guildEvent = 2,
		}

		[Serializable]
		public enum eRule
		{
			/// <summary>
			/// Stored as the room's "Rule" custom property; Limited turns on high speed mode in
			/// GameStart.
			/// </summary>
			Limited = 0,
			Unlimited = 1,
			/// <summary>
			/// Used as the fallback when no rule is known, for example when the room has no "Rule"
			/// property at setup time or room creation fails.
			/// </summary>
			None = 2,
		}
		
		[SerializeField]
		private PlayMakerFSM m_fsm;
		public UnityEvent onComplete = new UnityEvent();
		public UnityEvent onFailed = new UnityEvent();
		public UnityEvent onLeftRoom = new UnityEvent();
		public JoinOpponentEvent onJoinOpponentUser = new JoinOpponentEvent();
		public UnityEvent onExitOpponentUser = new UnityEvent();
		public ChangeReadyEvent onChangeReadyOpponentUser = new ChangeReadyEvent();
		public RoomEvent onReadyRoom = new RoomEvent();
		public RoomEvent onCreateRoomFailed = new RoomEvent();
		public UnityEvent onDisconnectRoom = new UnityEvent();

		/// <summary>
		/// Set by each Init method; GameStart may replace it with the battle id stored in the room
		/// parameters.
		/// </summary>
		public int battleId { get; private set; }
		/// <summary>
		/// Non-zero only for guild room matches that found mimic battle data; a non-zero value
		/// sends GameStart to the mimic start API.
		/// </summary>
		public int mimicBattleID { get; private set; }
		public bool skipSelectDeck { get; set; }
		/// <summary>
		/// Non-zero only after InitSingleEventMatch; it rules out AI battles and selects the event
		/// quest start API.
		/// </summary>
		public int eventQuestID { get; private set; }

		// このクライアントの準備状況
		public bool isReadySelf { get; private set; }
		// 対戦相手の準備状況
		public bool isReadyOpponent { get; private set; }
		
		// 自分のデッキ番号
		public int selfDeckNo { get; set; }

		// 自分のスタティックデッキ番号
		public int selfStaticDeckId { get; set; }

		// 対戦相手のデッキ番号
		public SelectDeck opponentData { get; private set; }

		// 自分のデータ
		public BattleUserData selfBattleUserData { get; private set; }

		// 対戦相手のデータ
		public BattleUserData opponentBattleUserData { get; private set; }
		
		// 相手の準備状況
		public bool isReadyOpponentCheck { get
		{
			// A deck number of -1 means the opponent has not chosen a deck, so a missing payload
			// and -1 both count as not ready.
			if (this.opponentData == null)
			{
				return false;
			}
			return (this.opponentData.deckNo != -1);
		} }

		// 相手が追い出され済みか
		public bool opponentIsKicked { get; set; }

		// ルール取得
		public eRule rule {
			get {
				object obj;
				// Reads the current Photon room directly, so this getter needs a joined room;
				// without the property it reports Unlimited rather than None.
				if (PhotonNetwork.room.CustomProperties.TryGetValue("Rule", out obj)) {
					return (eRule)obj;
				}
				return eRule.Unlimited;
			}
		}

		// AIバトル中
		public bool isAI { get; private set; }

		// APIの通信中
		public bool isApiConnectiong {
			get {
				return this.m_isApiConnecting;
			}
		}

		private PhotonMatchingFlow m_photonMatchingFlow;
		private bool m_updateRoom;
		/// <summary>
		/// Chosen by the Init methods before InitInternal runs; it blocks AI battles, adds the 0.5
		/// second deck sync delay and is passed to the start API.
		/// </summary>
		private bool m_isRoomMatching = false;	// ルームマッチングかどうか
		private UserData m_selfUserData;
		/// <summary>
		/// Milliseconds since startup at the moment the room became ready; GameStart subtracts it
		/// to get the matching duration.
		/// </summary>
		private int m_startMatchingTime;
		/// <summary>
		/// True only while GameStart waits on the start API, so ApiWaitInvoke can hold back
		/// onLeftRoom and onFailed until the API call has returned.
		/// </summary>
		private bool m_isApiConnecting = false;	// APIの通信中
		/// <summary>
		/// Last endCount received in an EndBattle event; IsReceivedEndBattle treats 2 or more as
		/// both sides having finished.
		/// </summary>
		private int m_endBattleCount;
		/// <summary>
		/// Handle of the running WaitSyncSelectDeck coroutine, kept so that only one runs at a time
		/// and so a BACK can stop it.
		/// </summary>
		private Coroutine m_waitSelectDeckCoroutine;

		//=============================================================================
		//
		//=============================================================================
		void Awake() {
			// Paired with the removal in OnDestroy so a destroyed manager no longer receives
			// commands.
			PhotonNetwork.OnEventCall += this.OnRecievePhotonCommand;
		}

		//=============================================================================
		//
		//=============================================================================
		void OnDestroy() {
			PhotonNetwork.OnEventCall -= this.OnRecievePhotonCommand;
		}

		//=============================================================================
		//
		//=============================================================================
		void Update ()
		{
			// Before any Init method has run there is no flow, so the FSM variable is left alone.
			if (this.m_photonMatchingFlow == null)
			{
				return;
			}
			// Copies the flow's state into the FSM enum "MatchingState" every frame so the FSM can
			// branch on it.
			FsmEnum fsmEnum = this.m_fsm.FsmVariables.GetFsmEnum("MatchingState");
			fsmEnum.Value = this.m_photonMatchingFlow.state;
		}

		//=============================================================================
		// マッチングが始まった
		//=============================================================================
		private void OnSetupComplete() {
			// Passed to PhotonMatchingFlow as its setup callback; it waits for PhotonNetwork.room
			// through GetRoom before reading the room properties.
			this.StartCoroutine(this.GetRoom( (info) => {
				object roomId = null;
				info.CustomProperties.TryGetValue("RoomId", out roomId);
				object rule = null;
				info.CustomProperties.TryGetValue("Rule", out rule);
				// A missing "RoomId" is passed on as null and a missing "Rule" as eRule.None.
				this.onReadyRoom.Invoke((string)roomId, (rule != null) ? ((eRule)rule) : eRule.None );
				// Seconds become whole milliseconds, for example 12.3456 s becomes 12345.
				this.m_startMatchingTime = (int)(UnityEngine.Time.realtimeSinceStartup*1000);
			}));
		}

		//=============================================================================
		// ルーム作成失敗
		//=============================================================================
		private void OnCreateRoomFailed() {
			this.onCreateRoomFailed.Invoke(null, eRule.None);
		}

		//=============================================================================
		// Photonのコマンド受信
		//=============================================================================
		private void OnRecievePhotonCommand(byte eventCode, object content, int senderId) {
			// In AI battles no other player exists, so all incoming commands are ignored.
			if (this.isAI) {
				return;
			}
			switch((PhotonCommandType.CommandType)eventCode) {
			case PhotonCommandType.CommandType.SelectDeck:
				// Payloads whose sender is this client's own actor are not taken as the
				// opponent's; selfBattleUserData must already be set when a SelectDeck arrives.
				SelectDeck recieveData = PhotonCommandType.ToSelectDeck((int[])content);
				if (senderId != this.selfBattleUserData.actorId) {
					this.opponentData = recieveData;
					this.onChangeReadyOpponentUser.Invoke(this.opponentData);
				}
				break;
			case PhotonCommandType.CommandType.EndBattle:
				EndBattle rc = PhotonCommandType.ToEndBattle((int[])content);
				// Keeps the sender's count as it arrives; InitWaitEndBattle keeps sending until
				// this reaches 2.
				this.m_endBattleCount = rc.endCount;
				break;
			}
		}

		//=============================================================================
		// タイムアウト
		//=============================================================================
		private void TimeOut() {
			// TimeOut, ConnectError, MatchingError and RoomError all end the same way, by raising
			// onFailed for the listeners.
			this.onFailed.Invoke();
		}

		//=============================================================================
		// Photonへの接続に失敗
		//=============================================================================
		private void ConnectError() {
			this.onFailed.Invoke();
		}

		//=============================================================================
		// 相手のプレイヤー参加待ち
		//=============================================================================
		private void WaitJoinOpponent() {
			// Returns without sending any event while matching is still running or data is not yet
			// published, so it can be called again until it sends NEXT or ERROR.
			if (this.isAI) {
				return;
			}
			if (PhotonManager.Instance.IsRunningMatchingLogic()) {
				return;
			}
			if (PhotonManager.Instance.GetLastError() != PhotonManager.eError.Success) {
				// "ERROR" is sent and the method stops here without publishing self data.
				this.m_fsm.SendEvent("ERROR");
				return;
			}

			// The master client publishes at once (force); other clients wait until every actor
			// ahead of them in the actor list has published.
			if (this.SetSelfData(this.m_selfUserData, PhotonManager.Instance.IsMasterClient())) {
				this.m_fsm.SendEvent("NEXT");
			}
		}

		//=============================================================================
		// 対戦相手情報受信
		//=============================================================================
		private IEnumerator ReciveOpponentData() {
			if (this.isAI) {
				yield break;
			}

			// Runs until GetOpponentData finishes, which happens when an opponent's data is found
			// or when its timeout sends ERROR.
			yield return this.GetOpponentData();

			this.onJoinOpponentUser.Invoke(this.opponentBattleUserData);
			this.m_fsm.SendEvent("NEXT");
		}

		//=============================================================================
		// デッキ選択コマンド送信
		//=============================================================================
		private void SendSelectDeckEveryFrame() {
			// When deck selection is skipped, readiness is set on each call from the current
			// selfDeckNo and selfStaticDeckId.
			if (this.skipSelectDeck) {
				// デッキ選択スキップ
				this.SetReadySelf(true, this.selfDeckNo, this.selfStaticDeckId);
			}

			if (!this.isReadySelf) {
				return;
			}
			// After Kick, no deck choice is sent until ExitOpponent clears the flag.
			if (this.opponentIsKicked) {
				return;
			}
			// The payload holds the device connection type, deck number and static deck id, and
			// the event code is derived from the payload array itself.
			SelectDeck sendData = new SelectDeck((int)Scramble.InGame.Utility.GetMyDeviceConnectionType(),this.selfDeckNo, this.selfStaticDeckId);
			byte eventCode = (byte)PhotonCommandType.GetPhotonCommandType(sendData.GetArray());
			// Sent as a reliable event so the opponent's ReciveSelectDeckEveryFrame sees the
			// choice.
			PhotonNetwork.RaiseEvent(eventCode, sendData.GetArray(), true, RaiseEventOptions.Default);
			this.m_fsm.SendEvent("NEXT");
		}

		//=============================================================================
		// デッキ選択コマンド受信
		//=============================================================================
		private void ReciveSelectDeckEveryFrame() {
			// If this player has withdrawn readiness, the current deck values are sent again, BACK
			// returns the FSM to deck selection, and any pending sync wait is cancelled.
			if (!this.isReadySelf) {
				SelectDeck sendData = new SelectDeck((int)Scramble.InGame.Utility.GetMyDeviceConnectionType(), this.selfDeckNo, this.selfStaticDeckId);
				byte eventCode = (byte)PhotonCommandType.GetPhotonCommandType(sendData.GetArray());
				PhotonNetwork.RaiseEvent(eventCode, sendData.GetArray(), true, RaiseEventOptions.Default);
				this.m_fsm.SendEvent("BACK");
				if (this.m_waitSelectDeckCoroutine != null) {
					this.StopCoroutine(this.m_waitSelectDeckCoroutine);
					this.m_waitSelectDeckCoroutine = null;
				}
				return;
			}
			
			// Waits without sending any event until the opponent has sent a deck number other than
			// -1.
			if (this.opponentData == null) {
				return;
			}
			if (this.opponentData.deckNo == -1) {
				return;
			}

			// Room matches start the 0.5 second confirmation wait once only; other battles advance
			// at once.
			if (this.m_isRoomMatching) {
				// ルームマッチ
				if (this.m_waitSelectDeckCoroutine == null) {
					this.m_waitSelectDeckCoroutine = this.StartCoroutine(this.WaitSyncSelectDeck());
				}
			} else {
				// 対戦
				this.m_fsm.SendEvent("NEXT");
			}
		}

		//=============================================================================
		// ルームマッチ専用　開始タイミング遅延
		//=============================================================================
		private IEnumerator WaitSyncSelectDeck() {
			// Time accumulates from deltaTime after each frame; at 60 fps about 30 frames pass
			// before NEXT.
			float time = 0;
			while (time < SYNC_SELECT_DECK_WAIT_SEC) {
				yield return null;
				time += UnityEngine.Time.deltaTime;
				// If the opponent's data is cleared or its deck goes back to -1 during the wait,
				// the wait ends without NEXT and the handle is cleared so a new wait can start.
				if (this.opponentData == null || this.opponentData.deckNo == -1) {
					// 相手がもしデッキを再選択してたら
					this.m_waitSelectDeckCoroutine = null;
					yield break;
				}
			}
			this.m_fsm.SendEvent("NEXT");
			// Cleared after NEXT as well, so a later return to deck selection can start a fresh
			// wait.
			this.m_waitSelectDeckCoroutine = null;
		}

		//=============================================================================
		// バトルスタートApi
		//=============================================================================
		private IEnumerator GameStart() {
			// AI opponents always use deck 1 and static deck id 0, since no SelectDeck is ever
			// received from them.
			int opponenDeckNo = this.isAI ? 1 : this.opponentData.deckNo;	// AIは1デッキ固定
			int opponentStaticDeckId = this.isAI ? 0 : this.opponentData.staticDeckId;	// AIのスタティック固定
			int opponentId = this.opponentBattleUserData.userId;
			bool isHighSpeedMode = false;
			if (!this.isAI) {
				// High speed mode applies only to human matches whose room rule is Limited.
				isHighSpeedMode = this.rule == eRule.Limited;
			}
			
			// Matching duration in milliseconds, for example 20345 − 12345 = 8000 when the room
			// became ready 8 seconds earlier.
			int endTime = (int)(UnityEngine.Time.realtimeSinceStartup*1000);	// かかった秒M数
			// Human matches take the battle id stored in the room parameters; 0 there falls back
			// to the id from Init, and the result is stored back in battleId.
			int battleId_ = this.isAI ? this.battleId : this.m_photonMatchingFlow.param.GetMyRoomBattleId();
			if (battleId_ == 0) {
				battleId_ = this.battleId;
			}
			this.battleId = battleId_;
			int continueTime = endTime - this.m_startMatchingTime;

			this.m_isApiConnecting = true;
			bool isApiFailed = false;
            // retryNum is passed to the API; the error callback counts failures and marks the call
            // failed, disconnecting Photon, once it has fired retryNum + 1 = 2 times.
            int retryNum = 1;
            int failedCnt = 0;

			// Event quests, guild mimic battles and ordinary battles each use a separate start
			// API.
			if (this.eventQuestID != 0) {
				yield return Apis.Api_EventQuestBattleStart(selfDeckNo, opponentId, opponenDeckNo, continueTime, this.GetSendRoomName(this.isAI), this.isAI, this.m_photonMatchingFlow.isCreateRoom,
                    delegate (object errorWWW) { 
						if (++failedCnt >= retryNum+1) {
							isApiFailed = true;
							PhotonManager.Instance.Disconnect();
						}
					},retryNum);
			} else {
				if (this.mimicBattleID != 0) {
					yield return Apis.Api_BattleStart_Mimic(
						this.battleId, selfDeckNo, opponentId, this.opponentData.deckNo, this.m_isRoomMatching, isHighSpeedMode, continueTime, this.GetSendRoomName(this.isAI), this.mimicBattleID, this.m_photonMatchingFlow.isCreateRoom,
						delegate (object error) {
							if (++failedCnt >= retryNum+1) {
								isApiFailed = true;
								PhotonManager.Instance.Disconnect();
							}
						},
                        retryNum);
				} else {
					yield return Apis.Api_BattleStart(
							this.battleId, selfDeckNo, this.selfStaticDeckId, opponentId, opponenDeckNo, opponentStaticDeckId, this.m_isRoomMatching, isHighSpeedMode, continueTime, this.GetSendRoomName(this.isAI), this.isAI, this.m_photonMatchingFlow.isCreateRoom,
							delegate (object error) {
								if (++failedCnt >= retryNum+1) {
									isApiFailed = true;
									PhotonManager.Instance.Disconnect();
								}
							},
                        retryNum);
				}
			}
			// Cleared here so that any ApiWaitInvoke coroutine waiting on the call can now fire
			// its event.
			this.m_isApiConnecting = false;

			// GetSendRoomName時に新たに切断してるかもしれない
			if (!PhotonManager.Instance.IsConnected())
			{
				// If Photon dropped while the API ran, the FSM jumps straight to "DisconnectRoom"
				// and onComplete is not raised.
				this.m_fsm.SetState("DisconnectRoom");
				yield break;
			}

			// After a failed API call nothing is raised here; the disconnect made in the error
			// callback takes the flow further.
			if (!isApiFailed) this.onComplete.Invoke();
		}

		//=============================================================================
		// 送信用ルーム名作成
		//=============================================================================
		private string GetSendRoomName(bool isAI) {
			// AI battles send the bare room name without a counter suffix.
			if (isAI) {
				return this.m_photonMatchingFlow.GetRoomName(isAI);
			}

			int retryNum = 1;
			// The suffix is the room battle count plus one for room matches and 1 otherwise.
			if (this.m_photonMatchingFlow.param is PhotonMatchingParamRoomMatch) {
				retryNum = (this.m_photonMatchingFlow.param as PhotonMatchingParamRoomMatch).GetMyRoomBattleCount() + 1;
			}
			
			// The counter is padded to four digits, for example count 2 gives "-0003" and other
			// battles give "-0001".
			return this.m_photonMatchingFlow.GetRoomName(isAI) + "-" + retryNum.ToString().PadLeft(4, '0');
		}

		//=============================================================================
		// Photonのマッチングに失敗
		//=============================================================================
		private void MatchingError() {
			this.onFailed.Invoke();
		}

		//=============================================================================
		// ルーム作成失敗
		//=============================================================================
		private void RoomError() {
			this.onFailed.Invoke();
		}

		//=============================================================================
		//
		//=============================================================================
		public void ExitRoom() {
			// Disconnect returning false means there was nothing to leave, so onLeftRoom is raised
			// here at once; when it returns true this method raises nothing itself.
			bool result = PhotonManager.Instance.Disconnect();
			if (!result) {
				// すでに退出済みか、退出が必要ない場合
				this.onLeftRoom.Invoke();
			}
		}

		//=============================================================================
		//
		//=============================================================================
		private void ForceExitRoom() {
			bool result = PhotonManager.Instance.Disconnect();
			if (!result) {
				// すでに退出済みか、退出が必要ない場合
				this.onLeftRoom.Invoke();
			}
		}

		//=============================================================================
		// 対戦相手が退出した
		//=============================================================================
		private IEnumerator ExitOpponent() {
			// Clearing the opponent's state and kick flag lets a new opponent go through data
			// exchange and deck selection from scratch.
			this.onExitOpponentUser.Invoke();
			
			this.opponentData = null;
			this.opponentBattleUserData = null;
			this.opponentIsKicked = false;
			
			// Room properties are reset and the room reopened so that another player can join.
			this.m_photonMatchingFlow.param.ResetRoomCustomProperties();
			
			Room room = PhotonNetwork.room;
			room.IsOpen = true;

			while (true) {
				// Polls each frame until the room holds myRoomMembers players, then closes it and
				// sends NEXT; with 2 members it waits for a second player to join.
				if (room != null && this.m_photonMatchingFlow.param.myRoomMembers <= room.PlayerCount) {
					room.IsOpen = false;
					this.m_fsm.SendEvent("NEXT");
					break;
				}
				yield return null;
			}
		}

		//=============================================================================
		// 対戦相手が切断した
		//=============================================================================
		private void DisconnectRoom() {
			// Only forwards the disconnection to listeners of onDisconnectRoom.
			this.onDisconnectRoom.Invoke();
		}

		//=============================================================================
		// ルーム取得待ち
		//=============================================================================
		private IEnumerator GetRoom(Action<RoomInfo> action) {
			float startTime = UnityEngine.Time.realtimeSinceStartup;
			// Polls each frame until a room exists; after 15 seconds ERROR is sent, but the loop
			// keeps waiting, so the action runs only once a room exists.
			while (PhotonNetwork.room == null) {
				if (15f < UnityEngine.Time.realtimeSinceStartup - startTime) {
					// タイムアウト
					this.m_fsm.SendEvent("ERROR");
				}
				yield return null;
			}
			action(PhotonNetwork.room);
		}

		//=============================================================================
		// 自分のデータをセットする
		//=============================================================================
		private bool SetSelfData(UserData userData, bool force = false) {
			// Without force, every actor listed before this client's own id must already have a
			// non-empty Player_ property; with ids [3, 7] and own id 7, Player_3 is needed, while
			// own id 3 publishes at once.
			int id = PhotonManager.Instance.GetThisActorID();
			if (!force) {
				int[] ids = PhotonManager.Instance.GetRoomActorIDs();
				// A null actor list means the room data has not arrived yet, so the caller must
				// try again.
				if (ids == null) {
					// まだ準備中
					return false;
				}

				for(int i=0;i< ids.Length;++i) {
					if (ids[i] == id) {
						break;
					}

					string body = PhotonManager.Instance.GetRoomCustomProperty($"Player_{ids[i]}") as string;
					if (string.IsNullOrEmpty(body)) {
						// まだ準備中
						return false;
					}
				}
			}
			
			// Publishes this player's data as JSON for the opponent's GetOpponentData and
			// registers it locally as the player.
			this.selfBattleUserData = new BattleUserData(id, userData);
			PhotonManager.Instance.SetRoomCustomProperty($"Player_{id}", JsonUtility.ToJson(this.selfBattleUserData));

			BattleUserList battleUserList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;
			battleUserList.SetPlayer(this.selfBattleUserData);
			
			// 成功
			return true;
		}

		//=============================================================================
		// 対戦相手データ受信待ち
		//=============================================================================
		private IEnumerator GetOpponentData() {
			// Waits frame by frame for the stored actor list to arrive before looking for opponent
			// data.
			int[] actors = PhotonManager.Instance.GetRoomActorIDs();
			while (actors == null) {
				// ストアドの受信待ち
				actors = PhotonManager.Instance.GetRoomActorIDs();
				yield return null;
			}

			float time = 0;
			// Each frame scans every actor's Player_ property and takes the first entry whose
			// actorId is not this client's as the opponent; the loop sends ERROR after 5 seconds
			// of frame time.
			while (this.opponentBattleUserData == null) {
				time += UnityEngine.Time.deltaTime;
				if (OPONENT_DATA_TIMEOUT_SEC < time) {
					this.m_fsm.SendEvent("ERROR");
					yield break;
				}

				for (int i=0; i<actors.Length; ++i) {
					string id = $"Player_{actors[i]}";
					string body = PhotonManager.Instance.GetRoomCustomProperty(id) as string;
					// Actors that have not published yet produce null and are skipped.
					BattleUserData outData = JsonUtility.FromJson<BattleUserData>(body);
					if (outData == null) {
						continue;
					}
					// Only another actor's data is accepted as the opponent, so this client's own
					// published entry is passed over.
					if (outData.actorId != PhotonManager.Instance.GetThisActorID()) {
						this.opponentBattleUserData = outData;
						BattleUserList battleUserList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;
						battleUserList.SetEnemy(this.opponentBattleUserData);
						break;
					}
				}
				yield return null;
			}
		}

		//=============================================================================
		// Photonのマッチタイプ汎用初期化
		//=============================================================================
		private void InitInternal(AbstractPhotonMatchingParam _param, bool _skipSelectDeck, bool disableCpu=false) {
			// The flow calls OnSetupComplete when the room is ready and OnCreateRoomFailed when
			// creation fails.
			this.skipSelectDeck = _skipSelectDeck;
			m_photonMatchingFlow = new PhotonMatchingFlow(_param, this.OnSetupComplete, this.OnCreateRoomFailed);

			UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

			// AI is used only when the user data flags a CPU battle, this is not a room match or
			// event quest, and the caller has not disabled CPU, so m_isRoomMatching and
			// eventQuestID must be set before this call.
			this.isAI = userData.is_cpu_battle && !this.m_isRoomMatching && this.eventQuestID == 0 && !disableCpu;

			PhotonManager.Instance.RunMatchingLogic(m_photonMatchingFlow, this.isAI);

			// AI battles fetch CPU data and start the battle directly; human matches hand control
			// to the FSM with NEXT.
			if (isAI) {
				this.StartCoroutine(this.GetCpuData());
			} else {
				this.m_fsm.SendEvent("NEXT");
			}
		}

		//=============================================================================
		// AI
		//=============================================================================
		private IEnumerator GetCpuData() {
			// Fetches CPU data from the server, then reads the first BattleCpuData entry from the
			// data pool.
			yield return Apis.Api_GetBattleCpu();

			BattleCpuData cpuData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleCpuData).First() as BattleCpuData;

			// Only name, id and level are filled in for the CPU opponent.
			BattleUserData battleData = new BattleUserData();
			battleData.name = cpuData.name;
			battleData.userId = cpuData.id;
			battleData.level = cpuData.user_level;

			// Self data is published with force since no other actor needs to publish first.
			this.SetSelfData(this.m_selfUserData, true);
			this.opponentBattleUserData = battleData;
			BattleUserList userDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;
			userDataList.SetEnemy(this.opponentBattleUserData);

			// AI battles call GameStart directly instead of going through the FSM's deck selection
			// steps.
			yield return this.GameStart();
		}

		//=============================================================================
		// 通常のマッチタイプ
		//=============================================================================
		public void Init(int battleId, BattleMasterData.eEventType eventType) {
			this.battleId = battleId;
			
			this.m_selfUserData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).First() as UserData;

			// バトル開始時にCPU対戦スキップ処理追加
			bool skipCpu = false;
			AbstractPhotonMatchingParam param = null;
			// Coliseum matching also carries the player's win count for this battle, and disables
			// CPU battles.
			if (eventType == BattleMasterData.eEventType.Coliseum) {
				// コロシアム時は必要な情報追加
				UserColiseumData userColiseumData = UserColiseumData.GetWithBattleId(this.battleId);
				param = new PhotonMatchingParamColiseum(this.m_selfUserData.id, userColiseumData.win_count, this.battleId);
				skipCpu = true;
			} else {
				param = new PhotonMatchingParamBattle(this.m_selfUserData.id, this.battleId, eventType);
			}

			// Event quests also disable CPU battles through the same flag.
			if (eventType == BattleMasterData.eEventType.EventQuest) {
				skipCpu = true;
			}


			this.m_isRoomMatching = false;
			// Ordinary matches always skip deck selection, so SendSelectDeckEveryFrame marks this
			// player ready with the current deck.
			this.InitInternal(param, true, skipCpu);
		}

		//=============================================================================
		// ルームマッチタイプ
		//=============================================================================
		public void InitRoomMatch(string roomId, bool isCreate, bool isAlreadyInRoom, eRule rule, BattleType battleType, int battleCount) {
			BattleGetData battle = null;
			// Normal room battles use the constant "room_battle_id"; other types try the guild
			// mimic battle for this room and fall back to the same constant.
			if (battleType==BattleType.normal) {
				int id = ConstantMasterData.GetInt("room_battle_id");
				battle = BattleGetData.GetWithId(id);
                mimicBattleID = 0;
			} else {
				GuildMimicBattleData guildMimicBattle = GuildBase.GetMimicBattleData_ByRoomID(roomId);
				if(guildMimicBattle != null){
					battle = guildMimicBattle.battle;
					mimicBattleID = guildMimicBattle.guild_mimic_battle_id;
				}else{
					int id = ConstantMasterData.GetInt("room_battle_id");
					battle = BattleGetData.GetWithId(id);
                    mimicBattleID = 0;
				}
			}
			this.battleId = battle.id;

			this.m_isRoomMatching = true;
			
			this.m_selfUserData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).First() as UserData;

			AbstractPhotonMatchingParam param = new PhotonMatchingParamRoomMatch(this.m_selfUserData.id, isCreate, isAlreadyInRoom, roomId, rule, this.battleId, battleCount);

			// When the client is already in the room, it first waits for both sides to finish the
			// previous battle before matching starts again.
			if (isAlreadyInRoom) {
				// MessageBoxで既に部屋に戻ったので流用している場合
				StartCoroutine(InitWaitEndBattle(param));
			} else {
				this.InitInternal(param, false);
			}
		}

		//=============================================================================
		//
		//=============================================================================
		private IEnumerator InitWaitEndBattle(AbstractPhotonMatchingParam param) {
			// Room properties are cleared first; only the master client republishes its own data,
			// and the others publish later through WaitJoinOpponent.
			param.ResetRoomCustomProperties();
			if (PhotonManager.Instance.IsMasterClient()) {
				SetSelfData(m_selfUserData, true);
			}

			// EndBattleを双方受け取るまで待つ
			while (true) {
				// Sends EndBattle every 0.5 seconds until IsReceivedEndBattle reports success, so
				// a client that joins the loop late still receives a copy.
				EndBattle rc = new EndBattle((int)Scramble.InGame.Utility.GetMyDeviceConnectionType());
				byte eventCode = (byte)PhotonCommandType.GetPhotonCommandType(rc.GetArray());
				PhotonNetwork.RaiseEvent(eventCode, rc.GetArray(), true, RaiseEventOptions.Default);

				if (IsReceivedEndBattle()) {
					break;
				}

				yield return new WaitForSeconds(0.5f);
			}
			InitInternal(param, false);
		}

		//=============================================================================
		//
		//=============================================================================
		private bool IsReceivedEndBattle()
		{
			// While connected, a received endCount of 2 or more counts as done; a lost connection
			// ends the wait at once.
			if (PhotonManager.Instance.IsConnected())
			{
				return (this.m_endBattleCount >= 2);
			}
			return true; // 切断されたのなら問題なし
		}

		/// <summary>
		/// イベントクエスト用
		/// </summary>
		public void InitSingleEventMatch(int eventId) {
			// Event quests start with battle id 0, and setting eventQuestID before InitInternal
			// rules out an AI battle.
			this.battleId = 0;
			this.eventQuestID = eventId;

			this.m_selfUserData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).First() as UserData;

			AbstractPhotonMatchingParam param = new PhotonMatchingParamSingleEvent(this.m_selfUserData.id, this.battleId, eventId, -1, true);

			this.m_isRoomMatching = false;
			this.InitInternal(param, true);
		}

		//=============================================================================
		// ユーザがデッキを決めた
		//=============================================================================
		public void SetReadySelf(bool ready, int deck_no, int static_deck_id) {
			
			// Stores the values that SendSelectDeckEveryFrame sends; setting ready to false makes
			// ReciveSelectDeckEveryFrame send BACK.
			this.selfDeckNo = deck_no;
			this.selfStaticDeckId = static_deck_id;
			this.isReadySelf = ready;
		}

		//=============================================================================
		// Exit遷移開始
		//=============================================================================
		public void Exit() {
			// EXIT is the public exit; ForceExit sends FORCED_EXIT instead, for example when this
			// client becomes master client.
			this.m_fsm.SendEvent("EXIT");
		}

		//=============================================================================
		// Exit遷移開始
		//=============================================================================
		private void ForceExit() {
			this.m_fsm.SendEvent("FORCED_EXIT");
		}

		//=============================================================================
		// 対戦相手を追い出す
		//=============================================================================
		public void Kick() {
			// The flag stops further deck choices from being sent to the removed player until
			// ExitOpponent clears it.
			PhotonManager.Instance.KickPlayer();

			this.opponentIsKicked = true;
		}

		//=============================================================================
		// API得待機後呼び出し汎用
		//=============================================================================
		private IEnumerator ApiWaitInvoke(UnityEvent targetEvent) {
			// Polls each frame while the start API is in progress, then fires the given event.
			while(this.m_isApiConnecting) {
				yield return null;
			}

			targetEvent.Invoke();
		}

		//=============================================================================
		//
		//=============================================================================
		public override void OnLeftRoom() {
			// onLeftRoom is raised only after any running start API call has finished.
			base.OnLeftRoom();

			// APIの保存待機
			this.StartCoroutine(this.ApiWaitInvoke(this.onLeftRoom));
		}

		//=============================================================================
		// 相手がルームから抜けた
		//=============================================================================
		public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
			// The FSM handles the opponent's departure through EXIT_OPPONENT, which can lead to
			// ExitOpponent reopening the room.
			base.OnPhotonPlayerDisconnected(otherPlayer);
			
			// 退出されたときの処理を始める
			this.m_fsm.SendEvent("EXIT_OPPONENT");
		}

		//=============================================================================
		// 切断された
		//=============================================================================
		public override void OnDisconnectedFromPhoton() {
			base.OnDisconnectedFromPhoton();

			// Every loss of the Photon connection is passed to the FSM as DISCONNECT.
			this.m_fsm.SendEvent("DISCONNECT");
		}

		//=============================================================================
		// マスタークライアントが変更された
		//=============================================================================
		public override void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
			base.OnMasterClientSwitched(newMasterClient);
			// Acts only when this client itself became master client, and then forces the exit
			// flow.
			if (PhotonNetwork.player != newMasterClient) {
				return;
			}

			this.ForceExit();
		}

		//=============================================================================
		// ルーム一覧が更新した
		//=============================================================================
		public override void OnReceivedRoomListUpdate() {
			base.OnReceivedRoomListUpdate();
			this.m_updateRoom = true;
		}

		//=============================================================================
		//
		//=============================================================================
		public override void OnFailedToConnectToPhoton(DisconnectCause cause) {
			base.OnFailedToConnectToPhoton(cause);
			// Connection failures and the concurrent user limit raise onFailed at once, while
			// OnConnectionFail first waits for the start API.
			this.onFailed.Invoke();
		}

		public override void OnConnectionFail(DisconnectCause cause) {
			base.OnConnectionFail(cause);

			// APIの保存待機
			this.StartCoroutine(this.ApiWaitInvoke(this.onFailed));
		}

		public override void OnPhotonMaxCccuReached() {
			base.OnPhotonMaxCccuReached();
			this.onFailed.Invoke();
		}

		//=============================================================================
		// 認証失敗
		//=============================================================================
		public override void OnCustomAuthenticationFailed(string debugMessage) {
			base.OnCustomAuthenticationFailed(debugMessage);
			// Authentication, room creation, join and random join failures all send ERROR to the
			// FSM.
			this.m_fsm.SendEvent("ERROR");
		}

		//=============================================================================
		// ルーム作成失敗
		//=============================================================================
		public override void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
			base.OnPhotonCreateRoomFailed(codeAndMsg);
			this.m_fsm.SendEvent("ERROR");
		}

		//=============================================================================
		// ルーム参加失敗
		//=============================================================================
		public override void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
			base.OnPhotonJoinRoomFailed(codeAndMsg);
			this.m_fsm.SendEvent("ERROR");
		}

		//=============================================================================
		// ルームランダム参加失敗
		//=============================================================================
		public override void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
			base.OnPhotonRandomJoinFailed(codeAndMsg);
			this.m_fsm.SendEvent("ERROR");
		}
	}
}
