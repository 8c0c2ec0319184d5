using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using Scramble.Game.Photon;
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
	}
}
