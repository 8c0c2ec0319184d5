// Stands in for Photon PUN 1's NetworkingPeer: one client's state and operations; replies come back through its queue, delivered on the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;

public class NetworkingPeer
{
	internal ClientState state = ClientState.PeerCreated;
	internal bool autoJoinLobby = true;
	internal bool inLobby;
	internal Room room;          // the room this client is in, once the join has come back
	internal Room serverRoom;    // the room the server holds this client in (from the join call on)
	internal PhotonPlayer player;
	internal RoomInfo[] roomList = new RoomInfo[0];
	internal PhotonNetwork.EventCallback onEventCall;
	internal readonly List<Photon.MonoBehaviour> behaviours = new List<Photon.MonoBehaviour>();
	readonly Queue<Action> m_incoming = new Queue<Action>();
	int m_listVersion = -1;

	internal NetworkingPeer() { player = new PhotonPlayer(-1, this); }

	public AuthenticationValues AuthValues { get; set; }

	internal bool OnMaster { get { return state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby; } }

	internal void Enqueue(Action message) { m_incoming.Enqueue(message); }

	// Runs what came in before this frame, then refreshes the room list while in the lobby.
	internal void Dispatch()
	{
		for (int n = m_incoming.Count; n > 0 && m_incoming.Count > 0; n--) m_incoming.Dequeue()();
		if (inLobby && m_listVersion != PhotonServer.listVersion)
		{
			m_listVersion = PhotonServer.listVersion;
			roomList = PhotonServer.RoomList();
			Send("OnReceivedRoomListUpdate");
		}
	}

	// Calls the callback on this client's Photon behaviours that have it, as PUN does by name.
	internal void Send(string callback, params object[] args)
	{
		// Only this client's Photon behaviours hear the callback, whereas PUN sends it to every
		// active MonoBehaviour in the scene.
		foreach (var b in behaviours.ToArray())
		{
			if (b == null) { behaviours.Remove(b); continue; }
			if (b.gameObject != null && b.gameObject.activeInHierarchy) Call(b, callback, args);
		}
	}

	internal static void Call(object target, string method, object[] args)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (var t = target.GetType(); t != null; t = t.BaseType)
			foreach (var m in t.GetMethods(flags))
			{
				if (m.Name != method) continue;
				int n = m.GetParameters().Length;
				if (n != 0 && n != args.Length) continue;
				try { m.Invoke(target, n == 0 ? null : args); }
				catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException ?? e); }
				return;
			}
	}

	internal bool Connect()
	{
		if (state != ClientState.PeerCreated) return false;
		state = ClientState.ConnectingToMasterserver;
		// The client reaches the master on its next dispatch, with no name server, region or
		// authentication step between, unlike PUN.
		Enqueue(() => { Send("OnConnectedToPhoton"); ToMaster(); });
		return true;
	}

	void ToMaster()
	{
		state = ClientState.ConnectedToMaster;
		if (autoJoinLobby)
		{
			state = ClientState.JoinedLobby;
			inLobby = true;
			m_listVersion = -1;
			Send("OnJoinedLobby");
		}
		else Send("OnConnectedToMaster");
	}

	internal bool LeaveLobby()
	{
		if (!inLobby) return false;
		inLobby = false;
		state = ClientState.ConnectedToMaster;
		Enqueue(() => Send("OnLeftLobby"));
		return true;
	}

	internal bool CreateRoom(string name, RoomOptions options)
	{
		if (!OnMaster) return false;
		state = ClientState.Joining;
		var created = PhotonServer.Create(name, options);
		if (created == null) Fail("OnPhotonCreateRoomFailed", PhotonServer.GameIdAlreadyExists, "A game with the specified id already exist.");
		else Join(created, true);
		return true;
	}

	internal bool JoinRoom(string name)
	{
		if (!OnMaster) return false;
		state = ClientState.Joining;
		var target = PhotonServer.Find(name);
		short code = PhotonServer.CheckJoin(target);
		if (code != 0) Fail("OnPhotonJoinRoomFailed", code, "Can't join room " + name + ".");
		else Join(target, false);
		return true;
	}

	internal bool JoinRandomRoom(Hashtable expected, byte maxPlayers)
	{
		if (!OnMaster) return false;
		state = ClientState.Joining;
		var target = PhotonServer.FindRandom(expected, maxPlayers);
		if (target == null) Fail("OnPhotonRandomJoinFailed", PhotonServer.NoRandomMatchFound, "No match found");
		else Join(target, false);
		return true;
	}

	void Fail(string callback, short code, string message)
	{
		Enqueue(() =>
		{
			state = inLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;
			Send(callback, new object[] { new object[] { code, message } });
		});
	}

	void Join(Room target, bool created)
	{
		serverRoom = target;
		player = target.Add(this);
		Enqueue(() =>
		{
			state = ClientState.Joined;
			inLobby = false;
			room = target;
			if (created) Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
	}

	internal bool LeaveRoom()
	{
		if (state != ClientState.Joined) return false;
		state = ClientState.Leaving;
		LeaveServerRoom();
		Enqueue(() => { room = null; Send("OnLeftRoom"); ToMaster(); });
		return true;
	}

	void LeaveServerRoom()
	{
		if (serverRoom != null) serverRoom.Remove(player);
		serverRoom = null;
		player = new PhotonPlayer(-1, this);
	}

	internal void Disconnect()
	{
		if (state == ClientState.PeerCreated) return;
		m_incoming.Clear();
		LeaveServerRoom();
		inLobby = false;
		state = ClientState.Disconnecting;
		Enqueue(() => { room = null; state = ClientState.PeerCreated; Send("OnDisconnectedFromPhoton"); });
	}
}
