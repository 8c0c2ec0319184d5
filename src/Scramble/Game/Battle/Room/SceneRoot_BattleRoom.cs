/*
 * Runs the battle room scene between matchmaking and the battle. OnSetArg stores the scene
 * arguments and a static backup that CreateArgForContinue reuses for consecutive battles. OnInit
 * subscribes to the matching manager's events and starts the room match; once the room is ready,
 * OnReadyRoom sets up the UI, registers the button handlers and starts a leave timer. Opponent
 * join, leave and ready events update the UI, and a static kick list rejects returning guests. Any
 * invalid data or room loss reaches BackScene, which picks the destination from m_fromSelfExit and
 * the mimic battle ID, while a completed match resets win streaks and changes to the VS scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.PhotonCommand;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Battle.Room
{
	using SelectDeck = Scramble.InGame.PhotonCommand.SelectDeck;
	public class SceneRoot_BattleRoom : AbstractSceneRoot
	{
		[Serializable]
		public class ArgData
		{
			/// <summary>
			/// The single dictionary key under which both CreateArg and the dictionary constructor
			/// store and look up the ArgData instance.
			/// </summary>
			public static readonly string key = "data";

			public string roomId;
			public bool isCreate;
			public float waitTime;
			public float readyTime;
			public MatchingManager.BattleType battleType;
			public MatchingManager.eRule rule;
			public bool isAlreadyInRoom = false;
			public int battleCount = 0;

			public ArgData(string _id, bool _isCreate, float _wait, float _readyTime, MatchingManager.eRule _rule, MatchingManager.BattleType _battleType, bool _isAlreadyInRoom, int _battleCount)
			{
				roomId		= _id;
				isCreate	= _isCreate;
				waitTime	= _wait;
				readyTime	= _readyTime;
				rule		= _rule;
				battleType	= _battleType;
				isAlreadyInRoom	= _isAlreadyInRoom;
				battleCount	= _battleCount;
			}

			/// <summary>
			/// If arg is null or lacks the key, every field keeps its default: roomId null,
			/// isCreate false and both times 0, which differ from the scene's property fallbacks.
			/// </summary>
			public ArgData(Dictionary<string, object> arg)
			{
				if(arg == null)
				{
					return;
				}

				object original;
				if(!arg.TryGetValue(key, out original))
				{
					return;
				}
				
				// Throws InvalidCastException if the stored value is not an ArgData.
				ArgData data = (ArgData)original;
				roomId		= data.roomId;
				isCreate	= data.isCreate;
				waitTime	= data.waitTime;
				readyTime	= data.readyTime;
				rule		= data.rule;
				battleType	= data.battleType;
				isAlreadyInRoom	= data.isAlreadyInRoom;
				battleCount	= data.battleCount;
			}

			/// <summary>
			/// New rooms always start with isAlreadyInRoom false and battleCount 0.
			/// </summary>
			public static Dictionary<string, object> CreateArg(string _id, bool _isCreate, float _wait, float _readyTime, MatchingManager.eRule _rule = MatchingManager.eRule.None, MatchingManager.BattleType battleType = MatchingManager.BattleType.normal)
			{
				return new Dictionary<string, object>
				{
					{key, new ArgData(_id, _isCreate, _wait, _readyTime, _rule, battleType, false, 0)}
				};
			}

			/// <summary>
			/// 連続戦闘向けの引数を生成
			/// </summary>
			public static Dictionary<string, object> CreateArgForContinue()
			{
				// Mutates and reuses the static backup itself, so each call increments the same
				// counter; for example, battleCount 0 becomes 1 on the first continue and 2 on the
				// next. OnSetArg must have run once, or the backup is null and this throws
				// NullReferenceException.
				Dictionary<string, object> arg = new Dictionary<string, object>();
				m_backUpArgData.isAlreadyInRoom = true;
				m_backUpArgData.battleCount++;

				arg.Add(key, m_backUpArgData);
				return arg;
			}
		}

		[SerializeField]
		private MatchingManager m_matchingManager;

		[SerializeField]
		private UIBattleRoom m_uiBattleRoom;

		[SerializeField]
		private Dialog_RoomConfirm m_roomConfirmPopup;


		/// <summary>
		/// Set before any self-initiated exit so BackScene changes scene directly instead of
		/// showing the disconnect dialog.
		/// </summary>
		private bool m_fromSelfExit = false;	// 自発的退出

		private ArgData m_arg;
		/// <summary>
		/// Seconds of real time after the room becomes ready before WaitLeaveTime forces the scene
		/// to leave.
		/// </summary>
		private readonly float m_leaveTime = 600f;
		private Coroutine m_leaveTimeCoroutine;

		private int m_joinedUserId;
		private BattleUserData m_opponentUserData;

		/// <summary>
		/// Readyモードになってるかを判定
		/// </summary>
		private bool m_isReadyMode;

		/// <summary>
		/// ルーム解散処理中フラグ
		/// </summary>
		private bool IsProcessingDissolutionConfirm = false;

		/// <summary>
		/// 連続戦闘用の引数バックアップ
		/// </summary>
		private static ArgData m_backUpArgData;

		private bool isFromTournamentScene = false;

		#region キック済みユーザー
		/// <summary>
		/// キックされたユーザーIDリスト
		/// 最大10件保持し、超えたら古いものから削除。
		/// </summary>
		private const int KickedUserKeepMax = 10;
		/// <summary>
		/// Static so that the kicked IDs survive a scene reload during consecutive battles; OnInit
		/// clears it only when not already in the room.
		/// </summary>
		private static List<int> m_kickedUserIds;
		#endregion

		/// <summary>
		/// ルームID
		/// </summary>
		private string roomId
		{
			// These fallbacks apply only while m_arg is null, which is before OnSetArg, because
			// OnSetArg always assigns a new instance.
			get	{ return m_arg != null ? m_arg.roomId : string.Empty; }
		}
		/// <summary>
		/// 作成者側かどうか
		/// </summary>
		private bool isCreate
		{
			get	{ return m_arg != null ? m_arg.isCreate : true; }
		}
		/// <summary>
		/// ゲスト参加までの待ち時間
		/// </summary>
		private float waitTime
		{
			get	{ return m_arg != null ? m_arg.waitTime : -1f; }
		}
		/// <summary>
		/// 準備完了までの待ち時間
		/// </summary>
		private float readyTime
		{
			get	{ return m_arg != null ? m_arg.readyTime : -1f; }
		}
		/// <summary>
		/// 各種ルール
		/// </summary>
		private MatchingManager.eRule rule
		{
			get	{ return m_arg != null ? m_arg.rule : MatchingManager.eRule.None; }
		}
		/// <summary>
		/// 連続戦闘などで既にルーム内に居るかどうか
		/// </summary>
		private bool isAlreadyInRoom
		{
			get { return m_arg != null ? m_arg.isAlreadyInRoom : false; }
		}

		/// <summary>
		/// 世代
		/// </summary>
		private int battleCount
		{
			get { return m_arg != null ? m_arg.battleCount : 0; }
		}

		/// <summary>
		/// 各種ルール
		/// </summary>
		private MatchingManager.BattleType battleType
		{
			get { return m_arg != null ? m_arg.battleType : MatchingManager.BattleType.normal; }
		}

		protected override void OnSetArg(Dictionary<string, object> arg)
		{
			base.OnSetArg(arg);

			m_arg = new ArgData(arg);
			// The backup is the same instance as m_arg, so later changes such as the rule written
			// in OnReadyRoom carry over into CreateArgForContinue.
			m_backUpArgData = m_arg;	// 引き継いでる

			object obj;
			if(arg.TryGetValue("fromTournamentScene", out obj))
			{
				// The value stored under this key must be a bool, or the cast throws.
				isFromTournamentScene = (bool)obj;
			}
		}

		protected override void OnInit()
		{
			Menu_NowLoading.Instance.Setup_NowLoading();

			Menu_Header.Instance.SetActive(false);
			Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE);

			// 準備完了通知
			m_matchingManager.onChangeReadyOpponentUser.AddListener(OnChangeReadyOpponentUser);
			// ユーザー参加確認
			m_matchingManager.onJoinOpponentUser.AddListener(OnJoinOpponentUiser);
			// ユーザー脱退確認
			m_matchingManager.onExitOpponentUser.AddListener(OnLeaveOpponentUser);

			// 戦闘直前コールバック
			m_matchingManager.onComplete.AddListener(OnComplete);
			// ルーム作成成功コールバック
			m_matchingManager.onReadyRoom.AddListener(OnReadyRoom);
			// ルーム操作に関わるコールバック
			m_matchingManager.onFailed.AddListener(BackScene);
			// Failure, leaving and disconnection all route to BackScene, which decides between a
			// direct change and an error dialog from m_fromSelfExit.
			m_matchingManager.onLeftRoom.AddListener(BackScene);
			m_matchingManager.onDisconnectRoom.AddListener(BackScene);

			// Handlers are attached before the room match starts, so every event raised from then
			// on reaches them.
			m_matchingManager.InitRoomMatch(roomId, isCreate, isAlreadyInRoom, rule, battleType, battleCount);

			m_joinedUserId = 0;

			// 連続戦闘ではない場合
			if(!isAlreadyInRoom)
			{
				// A consecutive battle skips this block, so users kicked earlier stay rejected in
				// the continued room.
				if(m_kickedUserIds == null)
				{
					m_kickedUserIds = new List<int>(KickedUserKeepMax);
				}
				else
				{
					m_kickedUserIds.Clear();
				}
			}

			// 初期状態は非Ready
			m_isReadyMode = false;
		}

		protected override IEnumerator OnTerm()
		{
			// Stops the leave timer when the scene terminates so it cannot call BackScene
			// afterwards.
			if(m_leaveTimeCoroutine != null)
			{
				StopCoroutine(m_leaveTimeCoroutine);
			}
			yield break;
		}

		/// <summary>
		/// 相手が準備完了
		/// </summary>
		private void OnChangeReadyOpponentUser(SelectDeck selectDeck)
		{
			// A deck number of -1 means the opponent cancelled readiness, mirroring the -1 sent by
			// OnClickCancelReady; any other value, for example 3, shows Ready.
			PlayerPlate.eStatus state = selectDeck.deckNo == -1 ? PlayerPlate.eStatus.SelectDeck : PlayerPlate.eStatus.Ready;
			m_uiBattleRoom.ChangeOpponentParameter(state);
		}

		/// <summary>
		/// 相手が入室
		/// </summary>
		/// <param name="user"></param>
		private void OnJoinOpponentUiser(BattleUserData user)
		{
			m_joinedUserId = user.userId;
			m_opponentUserData = user;

			// Runs after the fields are set, so a guest fails only if the joined user's ID is 0; a
			// creator always passes.
			if(!IsAllValidCheck())
			{
				ProcessCheckMatchingDataInvalid();
				return;
			}

			// 既に蹴っられてるユーザーIDである場合
			if(m_kickedUserIds.Contains(m_joinedUserId))
			{
				// A returning kicked user is cleared and kicked again without ever appearing on
				// the opponent plate.
				m_joinedUserId = 0;
				m_opponentUserData = null;
				m_matchingManager.Kick();
			}
			else
			{
				m_uiBattleRoom.ChangeOpponent(user, m_matchingManager.mimicBattleID > 0);
			}
		}

		/// <summary>
		/// 相手が退出
		/// </summary>
		private void OnLeaveOpponentUser()
		{
			m_joinedUserId = 0;
			m_opponentUserData = null;
			m_uiBattleRoom.ChangeOpponent(null, m_matchingManager.mimicBattleID > 0);
		}

		/// <summary>
		/// 戦闘シーンへ移行
		/// </summary>
		private void OnComplete()
		{
			StartCoroutine(OnCompleteCR());
		}

		private IEnumerator OnCompleteCR()
		{
			// キャンセルボタンを事前にロックしておく
			m_uiBattleRoom.SetLockCancelButton(true);

			// The cancel button is locked before the check and unlocked again on failure, so the
			// room can still be left.
			if(!IsAllValidCheck())
			{
				ProcessCheckMatchingDataInvalid();
				m_uiBattleRoom.SetLockCancelButton(false);
				yield break;
			}

			// ルーム解散処理中なら待機させる
			while(IsProcessingDissolutionConfirm)
			{
				// Holds the battle start while a dissolution dialog is open, so the battle does
				// not begin mid-confirmation.
				yield return null;
			}

			ServerDataPool sPool = ServerDataPool.Instance;
			var data = sPool.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;

			// The pool must already hold both the player and the enemy entries for the lines
			// below.
			var player = data.GetPlayer();
			var enemy = data.GetEnemy();

			// 片側初期化を行わない場合片側にだけ連勝カウントがセットされ、引っ張られてしまう
			player.nowSuccessionWinningCount = 0;
			enemy.nowSuccessionWinningCount = 0;
			data.SetPlayer(player);
			data.SetEnemy(enemy);
			
			// Call VS SCENE
			Dictionary<string, object> arg = new Dictionary<string, object>(2);
			arg.Add(key: "btlMode", value: "roomMatch");
			arg.Add(key: "battleId", value: m_matchingManager.battleId);
			arg.Add("mimicBattleID", m_matchingManager.mimicBattleID);
			SceneChanger.Instance.Change("Battle/VS", arg);
		}


		/// <summary>
		/// 対戦相手のデータが揃っているかチェックする
		/// </summary>
		public bool IsAllValidCheck()
		{
			// 対戦相手が居ない、IDが対戦相手のデータが取得できない場合
			if((m_opponentUserData == null || m_joinedUserId == 0) && !isCreate)
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// 参加が完了したため初期化処理を行う
		/// </summary>
		private void OnReadyRoom(string name, MatchingManager.eRule rule)
		{
			// 初期化
			m_uiBattleRoom.Setup(isCreate, roomId, waitTime, readyTime, rule, m_matchingManager.mimicBattleID > 0);
			// The rule reported by the room overrides the argument's rule, and through the shared
			// backup it also reaches the next consecutive battle.
			m_arg.rule = rule;

			// コールバック登録
			m_uiBattleRoom.onClickReady.AddListener(OnClickReady);
			m_uiBattleRoom.onClickLeave.AddListener(OnClickLeave);
			m_uiBattleRoom.onClickCancelReady.AddListener(OnClickCancelReady);
			m_uiBattleRoom.onClickDissolution.AddListener(OnClickDissolution);	// MIMIC対戦の場合は対戦をキャンセルします
			m_uiBattleRoom.onClickKick.AddListener(OnClickKick);
			m_uiBattleRoom.onClickHelp.AddListener(OnClickHelp);

			// Lets the UI trigger the same validity check and error path as the other handlers.
			m_uiBattleRoom.OnUpdateCheckDataValid = OnUpdateCheckDataValid;

			if(m_matchingManager.mimicBattleID > 0)
			{
				// The guest-wait timeout handler is registered only for mimic battles.
				m_uiBattleRoom.OnWaitGuestTimeout = OnWaitGuestTimeout;
			}

			// The leave timer starts only once the room is ready, not at OnInit.
			m_leaveTimeCoroutine = StartCoroutine(WaitLeaveTime());

			Menu_NowLoading.Instance.Deactive(true);
		}

		/// <summary>
		/// シーンが動いている間に、データ状態の異常が見つかった場合OnDisconnectRoomを呼び出す
		/// </summary>
		public void ProcessCheckMatchingDataInvalid()
		{
			// 既に表示しているなら何もしない
			if(isShowingDataValidError)
			{
				// The guard makes only the first invalid detection raise onDisconnectRoom. That
				// leads to BackScene's disconnect dialog, because m_fromSelfExit is still false.
				return;
			}
			isShowingDataValidError = true;
			m_matchingManager.onDisconnectRoom.Invoke();
		}

		/// <summary>
		/// データ不整合によるエラー処理を動作させた場合True
		/// </summary>
		private bool isShowingDataValidError = false;

		/// <summary>
		/// データの整合性を確認する
		/// </summary>
		public void OnUpdateCheckDataValid()
		{
			if(!IsAllValidCheck())
			{
				ProcessCheckMatchingDataInvalid();
				return;
			}
		}

		/// <summary>
		/// ゲスト待ちタイムアウト時にデータを確認する
		/// </summary>
		public void OnWaitGuestTimeout()
		{
			// Only the creator is checked here, because IsAllValidCheck never reports an empty
			// room for the creator side.
			if(isCreate)
			{
				if(m_opponentUserData == null || m_joinedUserId == 0)
				{
					ProcessCheckMatchingDataInvalid();
				}
			}
		}

		/// <summary>
		/// 準備完了ボタン コールバック
		/// </summary>
		public void OnClickReady()
		{
			if(!IsAllValidCheck())
			{
				ProcessCheckMatchingDataInvalid();
				return;
			}

			// プレイヤー情報 変更
			m_matchingManager.SetReadySelf(true, m_uiBattleRoom.deckView.currentDeckNo, 0);
			m_uiBattleRoom.ChangeSelfParameter(PlayerPlate.eStatus.Ready);
			m_uiBattleRoom.UpdateButtonOnReadyChanged(true);

			// モード変更
			m_isReadyMode = true;
		}

		/// <summary>
		/// 準備完了キャンセルボタン コールバック
		/// </summary>
		public void OnClickCancelReady()
		{
			// プレイヤー情報 変更
			m_matchingManager.SetReadySelf(false, -1, 0);
			m_uiBattleRoom.ChangeSelfParameter(PlayerPlate.eStatus.SelectDeck);
			m_uiBattleRoom.UpdateButtonOnReadyChanged(false);

			// モード変更
			m_isReadyMode = false;
		}

		/// <summary>
		/// 退室はゲスト側から使われるボタン
		/// </summary>
		public void OnClickLeave()
		{
			// Ready状態なら不能
			if(m_isReadyMode)	return;


			ScrambleDialogUtil.ShowCommonDialog_Confirm(
				"ルーム退出確認",
				"ルームから退出しますか？",
				"ＯＫ",
				delegate(GameObject a)
				{
					// Set before Exit so that the resulting onLeftRoom call takes BackScene's
					// direct route.
					m_fromSelfExit = true;
					m_matchingManager.Exit();
				} ,
				"キャンセル",
				null
			);
		}


		/// <summary>
		/// ルーム解散ボタン コールバック
		/// 戦闘開始前のルーム退室はこちら
		/// </summary>
		public void OnClickDissolution()
		{
			// Ready状態でかつ両者準備完了の場合は不能
			if(m_isReadyMode ||
				(m_matchingManager.isReadySelf && m_matchingManager.isReadyOpponentCheck))
			{
				return;
			}

			// ルーム解散処理中フラグON
			IsProcessingDissolutionConfirm = true;

			// On OK, DissolutionAction leaves the flag set, which keeps OnCompleteCR waiting while
			// the room is left; the other paths clear it.
			ScrambleDialogUtil.ShowCommonDialog_Confirm(
				"ルーム解散確認",
				"ルームを解散しますか？",
				"ＯＫ",
				delegate(GameObject a)
				{
					// 両者準備完了済みなら解散できない
					if(m_matchingManager.isReadySelf && m_matchingManager.isReadyOpponentCheck)
					{
						var dialog = ScrambleDialogUtil.ShowCommonDialog_Simple(
							"準備完了済み",
							"両プレイヤーの準備が完了したため、\nルームの解散を行うことはできません。",
							string.Empty,
							() =>
							{
								// ルーム解散処理中フラグOFF
								IsProcessingDissolutionConfirm = false;
							}
						);
						dialog.SetMessageAnchor(TextAnchor.MiddleCenter);
					}
					else
					{
						DissolutionAction();
					}
				},
				"キャンセル",
				_ =>
				{
					// ルーム解散処理中フラグOFF
					IsProcessingDissolutionConfirm = false;
				}
			);
		}

		/// <summary>
		/// ゲストを追い出すボタン コールバック
		/// </summary>
		public void OnClickKick()
		{
			// Ready状態なら不能
			if(m_isReadyMode)	return;


			ScrambleDialogUtil.ShowCommonDialog_Confirm(
				"追い出し確認",
				"ルームからゲストを追い出しますか？",
				"ＯＫ",
				delegate(GameObject a)
				{
					// もし10件を超えていたら先頭から削除する
					if(m_kickedUserIds.Count >= KickedUserKeepMax)
					{
						m_kickedUserIds.RemoveAt(0);
					}
					
					// Records the current guest and clears the opponent fields before kicking, so
					// a later rejoin is caught in OnJoinOpponentUiser.
					m_kickedUserIds.Add(m_joinedUserId);
					m_joinedUserId = 0;
					m_opponentUserData = null;
					m_matchingManager.Kick();
				} ,
				"キャンセル",
				null
			);
		}


		/// <summary>
		/// ヘルプ表示
		/// </summary>
		public void OnClickHelp()
		{
			// Opens the help popup, passing whether the limited rule is active.
			m_roomConfirmPopup.Open(rule == MatchingManager.eRule.Limited);
		}


		/// <summary>
		/// ルーム解散確認時のアクション
		/// </summary>
		public void DissolutionAction()
		{
			// Set first so whichever route leaves the room reaches BackScene as a self exit.
			m_fromSelfExit = true;

			// MIMIC対戦
			if(m_matchingManager.mimicBattleID > 0)
			{
				StartCoroutine(MimicBattleCancelCR(m_matchingManager.mimicBattleID));
			}
			else
			{
				// ルーム退出
				m_matchingManager.ExitRoom();
			}
		}

		/// <summary>
		/// The back key dissolves the room for the creator, is refused with a sound in a guest
		/// mimic battle, and otherwise asks to leave.
		/// </summary>
		public void OnBackKey()
		{
			// 作成者側なら
			if(isCreate)
			{
				OnClickDissolution();
			}
			// MIMIC対戦ならば抜けられない
			else if(m_matchingManager.mimicBattleID > 0)
			{
				SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.INVALID), null, 0f);
			}
			// ゲスト側なら
			else
			{
				OnClickLeave();	// ルーム退室
			}
		}

		private IEnumerator MimicBattleCancelCR(int pMimicBattleID)
		{
			// After the cancel request, the room is exited only if no mimic battle data remains
			// for this room ID; otherwise the scene stays.
			yield return Apis.Api_Guild_MimicBattle_Cancel(pMimicBattleID);

			var mimicBattleData = Scramble.Game.Master.GuildBase.GetMimicBattleData_ByRoomID(roomId);
			if(mimicBattleData == null)
			{
				m_matchingManager.ExitRoom();
			}
		}

		/// <summary>
		/// 時間経過による処理
		/// </summary>
		private IEnumerator WaitLeaveTime()
		{
			yield return new WaitForSecondsRealtime(m_leaveTime);
			// Waits until the manager's API connection finishes so the scene does not leave while
			// a request is in flight.
			while(m_matchingManager.isApiConnectiong)
			{
				yield return null;
			}
			// m_fromSelfExit is normally still false here, so timing out shows the disconnect
			// dialog.
			BackScene();
		}

		/// <summary>
		/// 遷移
		/// </summary>
		private void BackScene()
		{
			// 自発的終了
			if(m_fromSelfExit)
			{
				// MIMIC対戦
				if(m_matchingManager.mimicBattleID > 0)
				{
					// A self-exit from a mimic battle returns to the guild scene in its cancel
					// mode.
					Dictionary<string, object> dicArg = new Dictionary<string, object>();
					dicArg.Add("InitMode", SceneRoot_Guild.InitMode.mimicBattleCancel);
					SceneChanger.Instance.Change("Guild", dicArg);
				}
				else
				{
					SceneChanger.Instance.Change("Battle/Tournament", null);
				}
			}
			// 連絡無しの遠隔的終了
			else
			{
				// The scene change happens only after the error dialog's return action runs.
				Menu_ErrorDialog.CreateInstance.Setup_Return(
					"ルームから切断されました。",
					a =>
					{
						// MIMIC対戦
						if(m_matchingManager.mimicBattleID > 0)
						{
							SceneChanger.Instance.Change("Guild", null);
						}
						else
						{
							SceneChanger.Instance.Change("Battle/Tournament", null);
						}
					}
				);
			}

			// 退室タイマー停止
			if(m_leaveTimeCoroutine != null)
			{
				// Stopped on every route and cleared, so OnTerm has nothing left to stop.
				StopCoroutine(m_leaveTimeCoroutine);
				m_leaveTimeCoroutine = null;
			}
		}
	}
}
