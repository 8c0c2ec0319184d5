// Stands in for the game's Photon server plugin: the server side of the battle lockstep (PhotonCommandManager's command codes), kept by each room.
using System.Collections.Generic;

internal class LockstepRoom
{
	// PhotonCommandType.CommandType; the commands are int[] with the type at 0 and the user at 1 (src/Scramble/InGame/PhotonCommand).
	const byte ReadyToStart = 1, UseCard = 2, GetServerTime = 4, GetCommand = 5, Emotion = 6, ReadyToFadeIn = 8, EndBattle = 9;

	// UseCommand: the server fills in the command number and the board time it runs at.
	const int IndexCommandNo = 5, IndexTimeMsec = 6;

	// TimeManager.INPUT_ORDER_DELAY: a command runs this long after the board time it reaches the server at.
	const int InputOrderDelay = 1060;

	readonly List<int[]> m_commands = new List<int[]>();
	readonly HashSet<int> m_started = new HashSet<int>(), m_fadeIn = new HashSet<int>(), m_ended = new HashSet<int>();
	double m_startTime = -1;

	// The board time: milliseconds since every player of the room was ready to start.
	int NowMsec()
	{
		return m_startTime < 0 ? 0 : (int)((UnityEngine.Time.realtimeSinceStartup - m_startTime) * 1000);
	}

	// Answers the command events; false for the others, which the room passes on as usual.
	internal bool OnEvent(Room room, PhotonPlayer sender, byte code, object content)
	{
		var data = content as int[];
		if (data == null || data.Length < 2) return false;
		data = (int[])data.Clone();
		switch (code)
		{
			case UseCard:
				if (data.Length <= IndexTimeMsec) return true;
				data[IndexCommandNo] = m_commands.Count + 1;
				data[IndexTimeMsec] = NowMsec() + InputOrderDelay;
				m_commands.Add(data);
				ToAll(room, code, data, sender);
				return true;

			case GetServerTime:
				if (data.Length < 4) return true;
				data[2] = m_commands.Count;
				data[3] = NowMsec();
				room.SendEvent(sender, code, data, sender.ID);
				return true;

			case GetCommand:
				// Sent back under this code (PhotonCommandManager's universal one): the receiver takes the type from data[0].
				int no = data.Length > IndexCommandNo ? data[IndexCommandNo] : 0;
				if (no >= 1 && no <= m_commands.Count) room.SendEvent(sender, code, m_commands[no - 1], sender.ID);
				return true;

			case Emotion:
				ToAll(room, code, data, sender);
				return true;

			case ReadyToStart:
				Count(room, m_started, code, data, sender);
				if (m_startTime < 0 && m_started.Count >= room.PlayerCount) m_startTime = UnityEngine.Time.realtimeSinceStartup;
				return true;

			case ReadyToFadeIn:
				m_ended.Clear();
				Count(room, m_fadeIn, code, data, sender);
				return true;

			case EndBattle:
				Count(room, m_ended, code, data, sender);
				if (m_ended.Count >= room.PlayerCount)
				{
					// The battle is over: the next one in this room starts from nothing.
					m_commands.Clear();
					m_started.Clear();
					m_fadeIn.Clear();
					m_startTime = -1;
				}
				return true;
		}
		return false;
	}

	// Counts the players that sent it and tells every player the count (data[2]).
	static void Count(Room room, HashSet<int> players, byte code, int[] data, PhotonPlayer sender)
	{
		players.Add(sender.ID);
		if (data.Length > 2) data[2] = players.Count;
		ToAll(room, code, data, sender);
	}

	static void ToAll(Room room, byte code, int[] data, PhotonPlayer sender)
	{
		foreach (var p in room.players) room.SendEvent(p, code, data, sender.ID);
	}
}
