/*
 * Runs a two-player matchmaking flow as a state machine driven by one coroutine on the
 * PhotonManager. The flow connects to the lobby, scans the room list for an open room, joins it or
 * creates one, then waits until the room is full. OnInit registers one coroutine-returning
 * function per state in m_stateFuncs and starts UpdateMatchingState, which keeps running the
 * function for whatever m_state holds. Each state function calls ChangeState to choose the next
 * one. Rooms carry an is_matched lobby property that is set to "1" once two players are in, and
 * m_onEndedCallback reports both failures and a finished match.
 */
using Norberex.BaseSystem.Http;
using Norberex.Util;
using Scramble.Game.Master;
using Scramble.Game.Photon;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シンプルマッチングロジック
/// </summary>
public class PhotonMatchingLogicSimple : AbstractPhotonMatchingLogic
{
	#region メンバー変数


	/// <summary>
	/// Room capacity handed to the manager, and the player count State_Waiting waits for.
	/// </summary>
	private const int MAX_JOIN_PLAYER_COUNT = 2;
	public enum eState
	{
		None,
		ConnectServer,
		JoinGame,
		CreateRoom,
		Waiting,
		MAX
	}

	/// <summary>
	/// Custom room property exposed to the lobby: "0" while a room is open for matching, "1" once
	/// it has been filled.
	/// </summary>
	private const string KEY_MATCHED_ROOM = "is_matched";

	private PhotonManager m_manager = null;
	private eState m_state = eState.None;
	private Func<IEnumerator>[] m_stateFuncs = null;
	private Action m_onEndedCallback = null;
	private string m_joinRequestRoomName = null;
	private Coroutine m_matchingStateUpdater = null;
	
	#endregion
	#region LIFE_CYCLE

	/// <summary>
	/// 初期化します。
	/// </summary>
	protected override void OnInit(PhotonManager manager, Action onEndedCallback)
	{
		m_manager = manager;
		m_onEndedCallback = onEndedCallback;
		manager.Init();
		manager.SetMaxRoomPlayerCount(MAX_JOIN_PLAYER_COUNT);

		// The array is indexed by eState values and sized by MAX; None and MAX keep null entries,
		// which UpdateMatchingState treats as idle frames.
		m_stateFuncs = new Func<IEnumerator>[(int)eState.MAX];
		m_stateFuncs[(int)eState.ConnectServer] = State_ConnectServer;
		m_stateFuncs[(int)eState.CreateRoom] = State_CreateRoom;
		m_stateFuncs[(int)eState.JoinGame] = State_JoinGame;
		m_stateFuncs[(int)eState.Waiting] = State_Waiting;

		// Unity runs the coroutine up to its first yield immediately; m_state is still None then,
		// so it idles one frame and picks up ConnectServer on its next pass.
		m_matchingStateUpdater = m_manager.StartCoroutine(UpdateMatchingState());

		ChangeState(eState.ConnectServer);
	}

	/// <summary>
	/// 終了します。
	/// </summary>
	protected override void OnTerm()
	{
		// Stops the state loop started in OnInit.
		m_manager.StopCoroutine(m_matchingStateUpdater);
		m_matchingStateUpdater = null;
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected override void OnUpdate()
	{

	}

	#endregion
	#region EXEC

	/// <summary>
	/// 状態を変更します。
	/// </summary>
	private void ChangeState(eState state)
	{
		// Only records the state; the running state function finishes first, and
		// UpdateMatchingState reads the new value on its next pass.
		m_state = state;
	}

	#endregion
	#region STATE
	/// <summary>
	/// ステート更新
	/// </summary>
	private IEnumerator UpdateMatchingState()
	{
		int state;
		while (true)
		{
			// Re-read on every pass so that a ChangeState made inside the previous state function
			// takes effect.
			state = (int)m_state;
			if (m_stateFuncs[state] == null)
			{
				yield return null;
			}
			else
			{
				// Yielding the enumerator makes this loop wait for that state function to complete
				// before it chooses again.
				yield return m_stateFuncs[state]();
			}
		}
	}

	/// <summary>
	/// サーバー接続
	/// </summary>
	private IEnumerator State_ConnectServer()
	{
		// A false return means the lobby connection could not be started, so the flow ends through
		// the callback.
		if (!m_manager.ConnectLobby(ServerURL.GetPhotonGameVersion()))
		{
			m_onEndedCallback();
			yield break; // エラー
		}

		// Gives the manager one frame before its status is polled.
		yield return null;

		// サーバー接続待ち
		while (m_manager.GetStatus() == PhotonManager.eStatus.ConnectingServer)
		{
			yield return null;
		}

		// エラーチェック
		if (m_manager.GetLastError() != PhotonManager.eError.Success)
		{
			m_onEndedCallback();
			yield break;// エラー
		}


		// 待機
		m_joinRequestRoomName = null;
		var list = m_manager.GetRoomList();

		// The master value is a count of one-second polls; e.g. 5 waits up to about five seconds
		// for a non-empty room list, stopping early as soon as rooms appear.
		var waitTime = ConstantMasterData.GetPhotonRoomListWaitTime();
		for (var i = 0; i < waitTime; i++)
		{
			if (list == null || list.Length == 0)
			{
				yield return new WaitForSeconds(1.0f);
				list = m_manager.GetRoomList();
			}
			else 
			{
				break;
			}
		}

		// マッチング中のルームを探す
		if (list != null)
		{
			// Every room passing both checks overwrites m_joinRequestRoomName, so the last
			// qualifying room in list order is the one joined.
			for (int i = 0; i < list.Length; i++)
			{
				RoomInfo info = list[i];

				// 入室できないルームは対象外
				object openText = null;
				info.CustomProperties.TryGetValue(KEY_MATCHED_ROOM, out openText);
				// Rooms without the property, or with any value other than "1", stay candidates.
				if (openText != null && openText.ToString() == "1")
				{
					continue;
				}

				// 満員のルームは対象外
				if (info.PlayerCount >= info.MaxPlayers)
				{
					continue;
				}

				m_joinRequestRoomName = info.Name;
			}
		}
		// With no candidate, including a list that stayed null or empty through the wait, a new
		// room is created instead.
		if (m_joinRequestRoomName == null)
		{
			ChangeState(eState.CreateRoom);
		}
		else
		{
			ChangeState(eState.JoinGame);
		}
	}

	/// <summary>
	/// ゲーム参加
	/// </summary>
	private IEnumerator State_JoinGame()
	{
		// A join that cannot be started, or that fails below, falls back to creating a room rather
		// than ending the flow.
		if (!m_manager.JoinRoom(m_joinRequestRoomName))
		{
			ChangeState(eState.CreateRoom);
			yield break; // ルームを作成に切り替える
		}
		// Waits while the status is JoiningRoom or still ConnectedServer; any other status ends
		// the wait, and the error code decides the outcome.
		while (
			m_manager.GetStatus() == PhotonManager.eStatus.JoiningRoom ||
			m_manager.GetStatus() == PhotonManager.eStatus.ConnectedServer)
		{
			yield return null;
		}
		if (m_manager.GetLastError() != PhotonManager.eError.Success)
		{
			ChangeState(eState.CreateRoom);
			yield break; // ルームを作成に切り替える
		}
		ChangeState(eState.Waiting);
	}
	
	/// <summary>
	/// ルーム作成
	/// </summary>
	private IEnumerator State_CreateRoom()
	{
		// The new room advertises is_matched = "0" in the lobby, so other clients scanning in
		// State_ConnectServer can find it.
		RoomOptions opts = new RoomOptions
		{
			CustomRoomPropertiesForLobby = new [] { KEY_MATCHED_ROOM },
			CustomRoomProperties = new ExitGames.Client.Photon.Hashtable()
			{
				{ KEY_MATCHED_ROOM, "0" }
			}
		};

		// Unlike a failed join, a failed create ends the flow through the callback.
		if (!m_manager.CreateRoom(null, opts, null))
		{
			m_onEndedCallback();
			yield break;
		}
		while (
			m_manager.GetStatus() == PhotonManager.eStatus.CreatingRoom ||
			m_manager.GetStatus() == PhotonManager.eStatus.ConnectedServer)
		{
			yield return null;
		}
		if (m_manager.GetLastError() != PhotonManager.eError.Success)
		{
			m_onEndedCallback();
			yield break;
		}

		ChangeState(eState.Waiting);
	}
	/// <summary>
	/// Polls every 0.1 s until the joined room holds two players, then waits until IsInRoom is
	/// true, and only then marks the room matched and reports completion; an error in either loop
	/// ends the flow early through the callback.
	/// </summary>
	private IEnumerator State_Waiting()
	{
		while (true)
		{
			var room = m_manager.GetJoinedRoomInfo();
			if (room != null && room.PlayerCount >= MAX_JOIN_PLAYER_COUNT)
			{
				break;
			}
			if (m_manager.GetLastError() != PhotonManager.eError.Success)
			{
				m_onEndedCallback();
				yield break;
			}
			yield return new WaitForSeconds(0.1f);
		}

		while (!m_manager.IsInRoom())
		{
			if (m_manager.GetLastError() != PhotonManager.eError.Success)
			{
				m_onEndedCallback();
				yield break;
			}

			yield return null;
		}

		// The "1" value makes other clients' room scans skip this room from now on.
		m_manager.SetRoomCustomProperty(KEY_MATCHED_ROOM, "1");
		m_onEndedCallback();
	}

	#endregion
}
