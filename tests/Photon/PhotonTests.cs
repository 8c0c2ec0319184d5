using System;
using System.Collections.Generic;
using System.Reflection;
using Scramble.InGame.PhotonCommand;
using Scramble.Lib.Photon;
using UnityEngine;
using Xunit;

namespace Tests.Photon
{
	// Several Photon clients in this process; PhotonNetwork.SwitchClient picks the one the game's code acts for.
	[Collection("Engine")]
	public class PhotonTests : IDisposable
	{
		readonly Dictionary<int, PhotonManager> m_managers = new Dictionary<int, PhotonManager>();

		public PhotonTests() { FrameLoop.Reset(); }

		public void Dispose()
		{
			foreach (var id in m_managers.Keys) { PhotonNetwork.SwitchClient(id); PhotonNetwork.Disconnect(); }
			FrameLoop.Step();
			FrameLoop.Reset();
		}

		// A client with its own PhotonManager (a singleton: its instance is cleared before each is made), connected to the lobby.
		PhotonManager Connect(int id)
		{
			PhotonNetwork.SwitchClient(id);
			typeof(PhotonManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			var manager = new GameObject("Photon" + id).AddComponent<PhotonManager>();
			manager.SetMaxRoomPlayerCount(2);
			Assert.True(manager.ConnectLobby("1.0"));
			m_managers[id] = manager;
			Assert.True(FrameLoop.RunUntil(() => On(id, () => manager.GetStatus() == PhotonManager.eStatus.ConnectedServer), 10));
			return manager;
		}

		static T On<T>(int id, Func<T> f) { PhotonNetwork.SwitchClient(id); return f(); }

		static bool StepUntil(int id, Func<bool> done) { return FrameLoop.RunUntil(() => On(id, done), 10); }

		// Client 1 makes a room, client 2 finds it in its lobby list and joins.
		void MeetInRoom(PhotonManager host, PhotonManager guest)
		{
			var options = new RoomOptions
			{
				CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "MatchingType", "Debug" }, { "Secret", 1 } },
				CustomRoomPropertiesForLobby = new[] { "MatchingType" },
			};
			On(1, () => host.CreateRoom("room-1", options));
			Assert.True(StepUntil(1, host.IsInRoom));
			var rooms = On(2, guest.GetRoomList);
			Assert.Single(rooms);
			Assert.Equal("Debug", rooms[0].CustomProperties["MatchingType"]);
			Assert.Null(rooms[0].CustomProperties["Secret"]);
			Assert.True(On(2, () => guest.JoinRoom(rooms[0].Name)));
			Assert.True(StepUntil(2, guest.IsInRoom));
		}

		[Fact]
		public void TwoPlayersMeetInOneRoomWhichTheManagerCapsAndShareItsProperties()
		{
			var host = Connect(1);
			var guest = Connect(2);
			var third = Connect(3);
			MeetInRoom(host, guest);

			Assert.True(On(1, host.IsMasterClient));
			Assert.False(On(2, guest.IsMasterClient));
			Assert.Equal(new[] { 1, 2 }, On(1, host.GetRoomActorIDs));
			Assert.Equal(new[] { 1, 2 }, On(2, guest.GetRoomActorIDs));

			// The room was made without a cap: PhotonManager sets its own (2) when the room is created.
			On(3, () => third.JoinRoom("room-1"));
			FrameLoop.Step();
			Assert.False(On(3, third.IsInRoom));
			Assert.Equal(PhotonManager.eStatus.ConnectedServer, On(3, third.GetStatus));

			// What one player's manager sets in the room, the other's reads once the change reaches it.
			On(2, () => { guest.SetRoomCustomProperty("Player_2", "{\"actorId\":2}"); return 0; });
			FrameLoop.Step();
			Assert.Equal("{\"actorId\":2}", On(1, () => host.GetRoomCustomProperty("Player_2")));
		}

		[Fact]
		public void UseCardIsNumberedAndStampedByTheRoomAndReachesBothPlayersAlike()
		{
			var host = Connect(1);
			var guest = Connect(2);
			MeetInRoom(host, guest);
			var received = new Dictionary<int, List<int[]>> { { 1, new List<int[]>() }, { 2, new List<int[]>() } };
			foreach (var id in received.Keys)
			{
				var log = received[id];
				On(id, () => PhotonNetwork.OnEventCall = (code, content, sender) => log.Add((int[])content));
			}
			// Sent as PhotonCommandManager.RaiseEvent sends its commands.
			Action<int, int[]> send = (id, data) => On(id, () => PhotonNetwork.RaiseEvent((byte)data.GetPhotonCommandType(), data, true, RaiseEventOptions.Default));

			send(1, new ReadyToStart(1).GetArray());
			send(2, new ReadyToStart(2).GetArray());
			for (int i = 0; i < 30; i++) FrameLoop.Step();
			send(2, new UseCard(2, 3, 1500, -700).GetArray());
			FrameLoop.Step();

			var first = received[1].Find(d => d.GetPhotonCommandType() == PhotonCommandType.CommandType.UseCard).ToUseCard();
			var second = received[2].Find(d => d.GetPhotonCommandType() == PhotonCommandType.CommandType.UseCard).ToUseCard();
			Assert.Equal(first.GetArray(), second.GetArray());
			Assert.Equal(1, first.commandNo);
			Assert.Equal(3, first.cardIndex);
			Assert.Equal(-700, first.z);

			// The server's board time lags the stamp, so neither board has passed it when the card arrives.
			received[1].Clear();
			send(1, new GetServerTime(1).GetArray());
			FrameLoop.Step();
			var time = received[1][0].ToGetServerTime();
			Assert.Equal(1, time.lastCommandNo);
			Assert.InRange(first.timeMsec - time.timeMsec, 1000, 1060);

			// A client that missed a command asks for it again and gets it under the universal code.
			received[2].Clear();
			send(2, new GetCommand(2, 1).GetArray());
			FrameLoop.Step();
			Assert.Equal(first.GetArray(), received[2][0]);
		}
	}
}
