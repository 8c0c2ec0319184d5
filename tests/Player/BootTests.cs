using System;
using System.Collections.Generic;
using System.IO;
using ScramblePlayer;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.File;
using UnityEngine;
using Xunit;

namespace Tests.Boot
{
	// The boot as `dotnet run --project player` runs it (PlayerHost), against the server stand-in on 127.0.0.1.
	[Collection("Engine")]
	public class BootTests : IDisposable
	{
		// One data folder for the process: ResourceFileInfo keeps the folder it first saw.
		static readonly string Data = Path.Combine(Path.GetTempPath(), "scramble-player-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);
		readonly List<string> m_requests = new List<string>();
		readonly GameServer.Server m_server;

		public BootTests()
		{
			FrameLoop.Reset();
			Environment.SetEnvironmentVariable("SCRAMBLE_DATA", Data);
			m_server = new GameServer.Server(0, Path.Combine(Data, "server", "users.json"));
			m_server.log = line => { lock (m_requests) m_requests.Add(line); };
			m_server.Start();
			Environment.SetEnvironmentVariable(ServerSelect.SERVER_URL_SETTING, m_server.baseUrl);
		}

		public void Dispose()
		{
			FrameLoop.Reset();
			m_server.Dispose();
			Environment.SetEnvironmentVariable(ServerSelect.SERVER_URL_SETTING, null);
		}

		string Boot()
		{
			FrameLoop.Reset();
			lock (m_requests) m_requests.Clear();
			PlayerHost.Setup();
			return PlayerHost.Run("Title", 60);
		}

		[Fact]
		public void FirstRunCreatesTheUserAndTheSecondLogsItInWithTheMasterDataSaved()
		{
			if (Directory.Exists(Data)) Directory.Delete(Data, true);

			Assert.Equal("scene Title is on", Boot());
			Assert.Contains("[server] POST /api/accounts/create", m_requests);
			var user = (UserData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0);
			Assert.True(new ResourceFileInfo("masters", null, true).existLocalCache);
			Assert.Equal("5", ((ConstantMasterData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("change_in_the_date_hour")).value);

			Assert.Equal("scene Title is on", Boot());
			Assert.Contains("[server] POST /api/accounts/login", m_requests);
			Assert.DoesNotContain("[server] POST /api/accounts/create", m_requests);
			Assert.Equal(user.id, ((UserData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0)).id);
		}

		[Fact]
		public void AnErrorCodeFromTheServerShowsTheErrorDialogInsteadOfTitle()
		{
			m_server.errors["api/server_config/get_config"] = "E10001";

			Assert.Equal("the game shows its error dialog", Boot());
			Assert.NotEqual("Title", PlayerHost.activeScene);
		}
	}
}
