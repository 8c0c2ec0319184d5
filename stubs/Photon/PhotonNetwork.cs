// Stands in for Photon PUN 1's PhotonNetwork: the client API, acting for one in-process client (a NetworkingPeer) at a time.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	static readonly SortedDictionary<int, NetworkingPeer> s_clients = new SortedDictionary<int, NetworkingPeer>();
	static NetworkingPeer s_peer;

	static PhotonNetwork()
	{
		UnityEngine.FrameLoop.BeforeUpdate += Dispatch;
	}

	// Test hook: makes client `id` (made on first use) the one PhotonNetwork acts for. A game run has only client 0.
	public static void SwitchClient(int id)
	{
		if (!s_clients.TryGetValue(id, out s_peer)) s_clients[id] = s_peer = new NetworkingPeer();
	}

	// Delivers each client's incoming messages, with PhotonNetwork acting for that client meanwhile.
	static void Dispatch()
	{
		var current = s_peer;
		foreach (var peer in new List<NetworkingPeer>(s_clients.Values))
		{
			s_peer = peer;
			peer.Dispatch();
		}
		s_peer = current;
	}

	// The client of the Photon behaviour whose code runs now, else the one switched to.
	public static NetworkingPeer networkingPeer
	{
		get
		{
			var running = UnityEngine.Lifecycle.running as Photon.MonoBehaviour;
			if (running != null) return running.peer;
			if (s_peer == null) SwitchClient(0);
			return s_peer;
		}
	}

	public static int sendRate { get; set; }
	public static int sendRateOnSerialize { get; set; }
	public static bool UseRpcMonoBehaviourCache { get; set; }
	public static PhotonLogLevel logLevel { get; set; }

	public static bool autoJoinLobby
	{
		get { return networkingPeer.autoJoinLobby; }
		set { networkingPeer.autoJoinLobby = value; }
	}

	public static EventCallback OnEventCall
	{
		get { return networkingPeer.onEventCall; }
		set { networkingPeer.onEventCall = value; }
	}

	public static ClientState connectionStateDetailed { get { return networkingPeer.state; } }

	public static bool connecting { get { return networkingPeer.state == ClientState.ConnectingToMasterserver; } }

	public static bool connected
	{
		get
		{
			var s = networkingPeer.state;
			return s != ClientState.PeerCreated && s != ClientState.ConnectingToMasterserver && s != ClientState.Disconnecting;
		}
	}

	public static bool connectedAndReady { get { return networkingPeer.OnMaster || inRoom; } }

	public static bool inRoom { get { return networkingPeer.state == ClientState.Joined; } }

	public static Room room { get { return networkingPeer.room; } }

	public static PhotonPlayer player { get { return networkingPeer.player; } }

	public static PhotonPlayer masterClient { get { return room == null ? null : room.master; } }

	public static bool isMasterClient { get { return room != null && room.master == player; } }

	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }

	public static PhotonPlayer[] otherPlayers
	{
		get { return room == null ? new PhotonPlayer[0] : room.Receivers(player, ReceiverGroup.Others).ToArray(); }
	}

	/// <summary>
	/// The game version is ignored here, whereas PUN keeps clients of different versions apart.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion) { return networkingPeer.Connect(); }

	public static void Disconnect() { networkingPeer.Disconnect(); }

	public static RoomInfo[] GetRoomList() { return networkingPeer.roomList; }

	public static bool LeaveLobby() { return networkingPeer.LeaveLobby(); }

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		// typedLobby is ignored here, whereas PUN lists the room in that lobby.
		return networkingPeer.CreateRoom(roomName, roomOptions);
	}

	public static bool JoinRoom(string roomName) { return networkingPeer.JoinRoom(roomName); }

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
	{
		return networkingPeer.JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers);
	}

	public static bool LeaveRoom() { return networkingPeer.LeaveRoom(); }

	// The master client asks another player's client to leave the room.
	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!isMasterClient || kickPlayer == null || kickPlayer == player) return false;
		var peer = kickPlayer.peer;
		peer.Enqueue(() => peer.LeaveRoom());
		return true;
	}

	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		// Event codes of 200 and up pass here, unlike PUN 1, which refuses them and returns false;
		// sendReliable is ignored too.
		if (!inRoom) return false;
		room.OnEvent(player, eventCode, eventContent, options ?? RaiseEventOptions.Default);
		return true;
	}
}
