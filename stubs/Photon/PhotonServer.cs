// Stands in for the Photon server (master and game servers) in this process: the lobby's room list and the rooms.
using System.Collections.Generic;
using ExitGames.Client.Photon;

internal static class PhotonServer
{
	// Photon's error codes, as OnPhoton*Failed hands them over.
	internal const short GameIdAlreadyExists = 32766, GameFull = 32765, GameClosed = 32764, NoRandomMatchFound = 32760, GameDoesNotExist = 32758;

	internal static readonly List<Room> rooms = new List<Room>();

	// Counts changes to what the lobby lists; a client in the lobby refreshes its list when it differs.
	internal static int listVersion;

	internal static void Changed() { listVersion++; }

	internal static RoomInfo[] RoomList()
	{
		var list = new RoomInfo[rooms.Count];
		for (int i = 0; i < list.Length; i++) list[i] = rooms[i].LobbyInfo();
		return list;
	}

	internal static Room Find(string name)
	{
		return rooms.Find(r => r.Name == name);
	}

	// A new room, or null when the name is taken. A null name gets one made up.
	internal static Room Create(string name, RoomOptions options)
	{
		if (name == null) name = System.Guid.NewGuid().ToString();
		if (Find(name) != null) return null;
		var room = new Room(name, options ?? new RoomOptions());
		rooms.Add(room);
		Changed();
		return room;
	}

	// Why the room can't be joined, or 0.
	internal static short CheckJoin(Room room)
	{
		if (room == null) return GameDoesNotExist;
		if (!room.IsOpen) return GameClosed;
		return room.IsFull ? GameFull : (short)0;
	}

	internal static Room FindRandom(Hashtable expected, byte maxPlayers)
	{
		foreach (var room in rooms)
		{
			if (CheckJoin(room) != 0 || (maxPlayers != 0 && room.MaxPlayers != maxPlayers)) continue;
			bool match = true;
			if (expected != null)
				foreach (var kv in expected)
					if (!object.Equals(room.CustomProperties[kv.Key], kv.Value)) { match = false; break; }
			if (match) return room;
		}
		return null;
	}
}
