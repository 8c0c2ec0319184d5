using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Http;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Api;
using Scramble.Game.Lord;
using Scramble.Game.Master;
using Scramble.Game.Photon;
using Scramble.InGame;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.InGame.Order;
using Scramble.InGame.View;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;
using UnityEngine;
using Xunit;

namespace Tests.Photon
{
	// Several Photon clients in this process, one a player; PhotonNetwork acts for the player whose behaviour runs.
	[Collection("Engine")]
	public class PhotonTests : IDisposable
	{
		// The API the matching flow calls before it connects (Photon settings, battle key), answered on 127.0.0.1.
		readonly HttpListener m_api = new HttpListener();
		readonly List<int> m_clients = new List<int>();

		public PhotonTests()
		{
			FrameLoop.Reset();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			m_api.Prefixes.Add(url);
			m_api.Start();
			Serve();
			// As Main.ServerSelectCallback sets the game up.
			Main.SelectServerURL = new ServerURL("local", url, url, false, null, 0, "127.0.0.1", false);
			ServerURL.SetBaseURL(Main.SelectServerURL);
			var http = new GameObject("Http").AddComponent<HttpManager>();
			http.SetHttpHeader(new ScrambleHttpHeader());
			http.SetHttpErrorHandler(new ScrambleHttpErrorHandler());
		}

		public void Dispose()
		{
			foreach (var id in m_clients) { PhotonNetwork.SwitchClient(id); PhotonNetwork.Disconnect(); }
			FrameLoop.Step();
			FrameLoop.Reset();
			m_api.Close();
			Utility.SetOnlineMode(false);
			foreach (var type in new[] { ServerDataPool.eDataType.LordMasterData, ServerDataPool.eDataType.UltimateSpellMasterData, ServerDataPool.eDataType.CardMasterData })
				ServerDataPool.Instance.Clear(type);
		}

		async void Serve()
		{
			for (;;)
			{
				HttpListenerContext context;
				try { context = await m_api.GetContextAsync(); }
				catch (Exception) { return; }
				var data = context.Request.Url.AbsolutePath.EndsWith("/get_settings")
					? "{\"photon_settings\":{\"photon_addresses\":[\"127.0.0.1\"],\"photon_auth_index\":0}}"
					: "{\"authentication_parameter\":{\"authentication_key\":\"key\"}}";
				var body = Encoding.UTF8.GetBytes("{\"message\":\"\",\"data\":" + data + ",\"error_code\":\"0\"}");
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		static T On<T>(int id, Func<T> f) { PhotonNetwork.SwitchClient(id); return f(); }

		// Frames until done, letting the HTTP replies come in meanwhile.
		static bool Run(Func<bool> done) { return FrameLoop.RunUntil(() => { Thread.Sleep(1); return done(); }, 900); }

		// Player `id`'s client, with its own PhotonManager (a singleton: cleared before each is made), matching as MatchingManager.InitInternal starts it.
		PhotonManager Match(int id, AbstractPhotonMatchingParam param)
		{
			PhotonNetwork.SwitchClient(id);
			m_clients.Add(id);
			typeof(PhotonManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			var manager = new GameObject("Photon" + id).AddComponent<PhotonManager>();
			manager.RunMatchingLogic(new PhotonMatchingFlow(param, () => { }, () => { }), false);
			return manager;
		}

		[Fact]
		public void TwoPlayersOfOneEventAreMatchedIntoOneRoomAndAPlayerOfAnotherEventIsNot()
		{
			// The event's rule, as MatchingManager.InitSingleEventMatch makes it.
			var host = Match(1, new PhotonMatchingParamSingleEvent(101, 0, 7));
			Assert.True(Run(() => On(1, host.IsInRoom)));
			var other = Match(3, new PhotonMatchingParamSingleEvent(103, 0, 8));
			Assert.True(Run(() => On(3, other.IsInRoom)));
			var guest = Match(2, new PhotonMatchingParamSingleEvent(102, 0, 7));
			Assert.True(Run(() => !host.IsRunningMatchingLogic() && !guest.IsRunningMatchingLogic()));

			var room = On(1, host.GetJoinedRoomInfo);
			Assert.Equal(room.Name, On(2, guest.GetJoinedRoomInfo).Name);
			Assert.Equal(2, room.PlayerCount);
			Assert.False(room.IsOpen);
			Assert.NotEqual(room.Name, On(3, other.GetJoinedRoomInfo).Name);
			Assert.True(other.IsRunningMatchingLogic());

			// Matched players then share their data through the room, as MatchingManager.SetSelfData does.
			On(2, () => { guest.SetRoomCustomProperty("Player_2", "{\"actorId\":2}"); return 0; });
			FrameLoop.Step();
			Assert.Equal("{\"actorId\":2}", On(1, () => host.GetRoomCustomProperty("Player_2")));
		}

		[Fact]
		public void ColiseumPlayersAreMatchedByTheRangeOfTheSeekersOwnWinCount()
		{
			// As MatchingManager makes a coliseum match: the player's arena rank, and a range row per win count and phase.
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserData, new UserData { arena_rank = 1 });
			ServerDataPool.Instance.AddData(new ArenaRankData { rank = 1 });
			ServerDataPool.Instance.AddData(new ColiseumMatchingRangeMasterData[] {
				new ColiseumMatchingRangeMasterData { id = 1, win_count = 3, phase = 1, lower_offset = 0, upper_offset = 1 },
				new ColiseumMatchingRangeMasterData { id = 2, win_count = 4, phase = 1, lower_offset = 1, upper_offset = 1 } });
			try
			{
				// A player of 3 wins makes the room; one of 4 wins, whose row reaches one win below, joins it.
				var host = Match(1, new PhotonMatchingParamColiseum(1, 3, 7));
				Assert.True(Run(() => On(1, host.IsInRoom)));
				var guest = Match(2, new PhotonMatchingParamColiseum(2, 4, 7));
				Assert.True(Run(() => !host.IsRunningMatchingLogic() && !guest.IsRunningMatchingLogic()));
				Assert.Equal(On(1, host.GetJoinedRoomInfo).Name, On(2, guest.GetJoinedRoomInfo).Name);
			}
			finally
			{
				foreach (var type in new[] { ServerDataPool.eDataType.UserData, ServerDataPool.eDataType.ArenaRankData, ServerDataPool.eDataType.ColiseumMatchingRangeMasterData })
					ServerDataPool.Instance.Clear(type);
			}
		}

		// Players 1 and 2 of one event matched, and what their battle scenes read: the scene root, the device keys, an empty asset
		// table (no battle assets are downloaded) and the master rows of a deck (a lord, its spell's card, a servant card).
		void MatchForBattle()
		{
			var host = Match(1, new PhotonMatchingParamSingleEvent(101, 0, 7));
			Assert.True(Run(() => On(1, host.IsInRoom)));
			var guest = Match(2, new PhotonMatchingParamSingleEvent(102, 0, 7));
			Assert.True(Run(() => !host.IsRunningMatchingLogic() && !guest.IsRunningMatchingLogic()));

			new GameObject("InGameScene").AddComponent<SceneRoot_InGame>();
			var root = new GameObject("Root");
			root.AddComponent<Norberex.BaseSystem.Device.DeviceKeyListener>();
			typeof(AssetManager).GetField("m_table", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(root.AddComponent<AssetManager>(), new ABTable());
			ServerDataPool.Instance.AddData(new LordMasterData { id = 1, ultimate_spell_id = 2 });
			ServerDataPool.Instance.AddData(new UltimateSpellMasterData { id = 2, card_id = 3 });
			ServerDataPool.Instance.AddData(new CardMasterData { id = 3, sortie_count = 1 });
			ServerDataPool.Instance.AddData(new CardMasterData { id = 5, sortie_count = 1, card_type = (int)CardMasterData.eCardType.SERVANT });
			// As InGameStateInitialize sets an online battle up (Utility keeps one device's type for the process: player 1's, HOME).
			Utility.SetOnlineMode(true);
			On(1, () => { Utility.SetupMyDeviceConnectionType(); return 0; });
		}

		// Player `id`'s in-game controller, made and started as the battle scene holds it, with its board's players (made in
		// InGameStateLoad, whose loads don't run here) from a deck of eight servant cards.
		static InGameController Battle(int id)
		{
			PhotonNetwork.SwitchClient(id);
			var lords = new[] { new GameObject("Lord1p").AddComponent<LordOutlineSwitcher>(), new GameObject("Lord2p").AddComponent<LordOutlineSwitcher>() };
			var igc = new GameObject("InGameController" + id).AddComponent<InGameController>();
			igc.gameObject.AddComponent<ViewManager>();
			foreach (var i in new[] { 0, 1 })
				typeof(InGameController).GetField("m_lordOutlineSwitcher" + (i + 1) + "p", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(igc, lords[i]);
			FrameLoop.Step();
			igc.CreateMembers();
			var deck = JsonUtility.FromJson<BattleUserData.Deck>("{\"lord_id\":1,\"cards\":[" + string.Join(",", Enumerable.Repeat("{\"card_id\":5}", 8)) + "]}");
			igc.board.InitializePlayer(igc, new BattleUserData().SetDeck(deck), new BattleUserData().SetDeck(deck), null, null);
			return igc;
		}

		// What a player's game sends runs on its own client: InGameStateGameStart's ready, a card played (Card.Use), and
		// InGameStateGame's request for the board time.
		static void Ready(int id, InGameController igc) { On(id, () => { igc.photonCommand.PhotonRequestStartReady(); return 0; }); }

		// Player 1 plays a card of its deck (HOME's: the device type Utility keeps).
		static void PlayCard(InGameController igc, int deckIndex)
		{
			var player = igc.board.GetMyPlayer();
			On(1, () => { player.deck.GetDeckCard(deckIndex).Use(igc, player, new F32Vector3(new FFloat32(1.5f), new FFloat32(0), new FFloat32(-0.5f))); return 0; });
		}

		static void AskBoardTime(int id, InGameController igc) { On(id, () => { igc.photonCommand.PhotonRequestBoardTimeLimit(); return 0; }); }

		static UseCardOrder TakeOrder(InGameController igc) { return Assert.IsType<UseCardOrder>(igc.orderManager.GetNextOrder(new BoardTime(int.MaxValue))); }

		[Fact]
		public void AUseCardSentByOnePlayerIsOrderedOnBothBoardsAtTheTimeTheRoomStamped()
		{
			MatchForBattle();
			var boards = new[] { Battle(1), Battle(2) };
			Ready(1, boards[0]);
			Ready(2, boards[1]);
			for (int i = 0; i < 30; i++) FrameLoop.Step();
			PlayCard(boards[0], 2);
			FrameLoop.Step();
			AskBoardTime(1, boards[0]);
			AskBoardTime(2, boards[1]);
			FrameLoop.Step();

			// Both boards order the card at the room's stamp, which neither board may have run to yet.
			var at = new int[2];
			for (int i = 0; i < 2; i++)
			{
				var igc = boards[i];
				var order = TakeOrder(igc);
				at[i] = order.scheduledTime.milliSec;
				Assert.Equal(new object[] { Player.ConnectionType.HOME, 2, 1.5f, -0.5f, 1 },
					new object[] { order.ownerType, order.deckIndex, order.spawnPosition.x.FloatValue, order.spawnPosition.z.FloatValue, igc.board.GetHomePlayer().useCardCount });
				Assert.True(igc.time.GetBoardUpdateLimitMsec(igc) < at[i]);
			}
			Assert.Equal(at[0], at[1]);
		}

		[Fact]
		public void ABoardThatMissedAUseCardAsksTheRoomForItAndOrdersItAtTheSameTime()
		{
			MatchForBattle();
			var first = Battle(1);
			Ready(1, first);
			PlayCard(first, 4);
			FrameLoop.Step();
			// Player 2's command manager joins after the card went out; the room's time tells it a command is missing.
			var late = Battle(2);
			AskBoardTime(2, late);
			Assert.True(FrameLoop.RunUntil(() => late.board.GetHomePlayer().useCardCount == 1, 60));

			var order = TakeOrder(late);
			Assert.Equal(4, order.deckIndex);
			Assert.Equal(TakeOrder(first).scheduledTime.milliSec, order.scheduledTime.milliSec);
		}

		// Both matched players share their data at once, as MatchingManager.SetSelfData does: each keeps the other's and its own.
		[Fact]
		public void RoomDataSetByBothPlayersAtOnceIsKeptByBoth()
		{
			var host = Match(1, new PhotonMatchingParamSingleEvent(101, 0, 7));
			Assert.True(Run(() => On(1, host.IsInRoom)));
			var guest = Match(2, new PhotonMatchingParamSingleEvent(102, 0, 7));
			Assert.True(Run(() => !host.IsRunningMatchingLogic() && !guest.IsRunningMatchingLogic()));

			On(1, () => { host.SetRoomCustomProperty("Player_1", "{\"actorId\":1}"); return 0; });
			On(2, () => { guest.SetRoomCustomProperty("Player_2", "{\"actorId\":2}"); return 0; });
			FrameLoop.Step();
			foreach (var (id, manager) in new[] { (1, host), (2, guest) })
				Assert.Equal(new object[] { "{\"actorId\":1}", "{\"actorId\":2}" },
					On(id, () => new[] { manager.GetRoomCustomProperty("Player_1"), manager.GetRoomCustomProperty("Player_2") }));
		}
	}
}
