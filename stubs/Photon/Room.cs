// Stands in for Photon PUN 1's RoomInfo, Room, RoomOptions and PhotonPlayer; a Room is the stand-in server's own record, shared by its players' clients.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomOptions
{
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
	public byte MaxPlayers;
}

public class PhotonPlayer
{
	internal readonly NetworkingPeer peer;

	internal PhotonPlayer(int id, NetworkingPeer peer) { ID = id; this.peer = peer; }

	public int ID { get; private set; }
}

// A room as the lobby lists it: only the properties named for the lobby.
public class RoomInfo
{
	protected Hashtable m_properties;
	protected int m_maxPlayers;
	protected bool m_open = true;
	int m_playerCount;

	internal RoomInfo(string name, Hashtable properties, int playerCount, int maxPlayers, bool open)
	{
		Name = name;
		m_properties = properties;
		m_playerCount = playerCount;
		m_maxPlayers = maxPlayers;
		m_open = open;
	}

	public string Name { get; private set; }
	public string name { get { return Name; } }
	public Hashtable CustomProperties { get { return m_properties; } }
	public virtual int PlayerCount { get { return m_playerCount; } }
	public int MaxPlayers { get { return m_maxPlayers; } }
}

public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal readonly LockstepRoom lockstep = new LockstepRoom();
	internal PhotonPlayer master;
	readonly string[] m_lobbyKeys;
	int m_lastActor;

	internal Room(string name, RoomOptions options)
		: base(name, new Hashtable(), 0, options.MaxPlayers, true)
	{
		if (options.CustomRoomProperties != null) m_properties = new Hashtable(options.CustomRoomProperties);
		m_lobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0];
	}

	public override int PlayerCount { get { return players.Count; } }

	public new int MaxPlayers
	{
		get { return m_maxPlayers; }
		set { m_maxPlayers = value; PhotonServer.Changed(); }
	}

	public new bool IsOpen
	{
		get { return m_open; }
		set { m_open = value; PhotonServer.Changed(); }
	}

	internal bool IsFull { get { return m_maxPlayers > 0 && players.Count >= m_maxPlayers; } }

	// Merges the properties (a null value removes its key) and tells every player in the room what changed.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		// Keys that are not strings are kept here, whereas PUN 1 strips them before sending the
		// properties.
		foreach (var kv in propertiesToSet)
		{
			if (kv.Value == null) m_properties.Remove(kv.Key);
			else m_properties[kv.Key] = kv.Value;
		}
		PhotonServer.Changed();
		foreach (var p in players)
		{
			var peer = p.peer;
			var changed = new Hashtable(propertiesToSet);
			peer.Enqueue(() => peer.Send("OnPhotonCustomRoomPropertiesChanged", changed));
		}
	}

	internal RoomInfo LobbyInfo()
	{
		var shown = new Hashtable();
		foreach (var key in m_lobbyKeys)
			if (m_properties.ContainsKey(key)) shown[key] = m_properties[key];
		return new RoomInfo(Name, shown, players.Count, m_maxPlayers, m_open);
	}

	internal PhotonPlayer Add(NetworkingPeer peer)
	{
		var player = new PhotonPlayer(++m_lastActor, peer);
		foreach (var p in players)
		{
			var other = p.peer;
			other.Enqueue(() => other.Send("OnPhotonPlayerConnected", player));
		}
		players.Add(player);
		if (master == null) master = player;
		PhotonServer.Changed();
		return player;
	}

	internal void Remove(PhotonPlayer player)
	{
		if (!players.Remove(player)) return;
		if (players.Count == 0)
		{
			PhotonServer.rooms.Remove(this);
			PhotonServer.Changed();
			return;
		}
		bool masterLeft = master == player;
		if (masterLeft) master = players[0];
		foreach (var p in players)
		{
			var other = p.peer;
			var newMaster = master;
			other.Enqueue(() => other.Send("OnPhotonPlayerDisconnected", player));
			if (masterLeft) other.Enqueue(() => other.Send("OnMasterClientSwitched", newMaster));
		}
		PhotonServer.Changed();
	}

	// The players an event or RPC goes to.
	internal List<PhotonPlayer> Receivers(PhotonPlayer sender, ReceiverGroup group)
	{
		var list = new List<PhotonPlayer>();
		foreach (var p in players)
			if (group == ReceiverGroup.All || (group == ReceiverGroup.Others && p != sender) || (group == ReceiverGroup.MasterClient && p == master))
				list.Add(p);
		return list;
	}

	internal void SendEvent(PhotonPlayer to, byte code, object content, int senderId)
	{
		var peer = to.peer;
		// Only a top-level array is copied here, so any other content, and objects inside the
		// array, reach every receiver as the same instances; Photon serializes each event, so each
		// receiver gets its own copy.
		var copy = content is System.Array ? ((System.Array)content).Clone() : content;
		peer.Enqueue(() => { if (peer.onEventCall != null) peer.onEventCall(code, copy, senderId); });
	}

	internal void OnEvent(PhotonPlayer sender, byte code, object content, RaiseEventOptions options)
	{
		if (lockstep.OnEvent(this, sender, code, content)) return;
		// Only options.Receivers picks the players here; target actors, caching and interest
		// groups, which PUN honours, are ignored.
		foreach (var p in Receivers(sender, options.Receivers)) SendEvent(p, code, content, sender.ID);
	}
}
