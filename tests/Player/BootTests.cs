/*
 * Boots the player against a local game server that each test starts. The constructor starts the
 * server on port 0 with its user file in the shared run data folder, and collects each server log
 * line into m_requests. It points the game at the server through an environment variable, which
 * Dispose clears. Boot resets the frame loop and the request log, sets PlayerHost up, and returns
 * the string PlayerHost.Run gives for target Title and limit 60.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonLib.UI.UGUILibrary;
using ScramblePlayer;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.File;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Boot
{
	// The boot as `dotnet run --project player` runs it (PlayerHost), against the server stand-in on 127.0.0.1.
	[Collection("Engine")]
	public class BootTests : IDisposable
	{
		readonly List<string> m_requests = new List<string>();
		readonly GameServer.Server m_server;

		// The game saves in the run's data folder (SCRAMBLE_DATA); the server keeps its users there too.
		public BootTests(DataFolder data)
		{
			FrameLoop.Reset();
			m_server = new GameServer.Server(0, Path.Combine(data.path, "server", "users.json"));
			// The server can log from other threads, so additions lock the list, as does the clear
			// in Boot.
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
			// The run's data folder is fresh: no test before has saved a user in it.
			Assert.Equal("scene Title is on", Boot());
			Assert.Contains("[server] POST /api/accounts/create", m_requests);
			var user = (UserData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0);
			// The first boot must leave the masters file cached locally; the second boot runs
			// against that cache.
			Assert.True(new ResourceFileInfo("masters", null, true).existLocalCache);
			// The saved master data holds the constant change_in_the_date_hour, whose value is
			// compared as the string "5".
			Assert.Equal("5", ((ConstantMasterData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("change_in_the_date_hour")).value);

			// The second boot reuses the data folder and the server's user file, and Boot has
			// cleared the log, so only a login may appear and the user id must match the first
			// boot's.
			Assert.Equal("scene Title is on", Boot());
			Assert.Contains("[server] POST /api/accounts/login", m_requests);
			Assert.DoesNotContain("[server] POST /api/accounts/create", m_requests);
			Assert.Equal(user.id, ((UserData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0)).id);
		}

		[Fact]
		public void AnErrorCodeFromTheServerShowsTheErrorDialogInsteadOfTitle()
		{
			// The server answers this endpoint with error code E10001; the dialog text checked
			// below carries the server's message followed by that code.
			m_server.errors["api/server_config/get_config"] = "E10001";

			Assert.Equal("the game shows its error dialog", Boot());
			Assert.Contains(DialogManager.Instance.errorDialog.GetComponentsInChildren<Text>(),
				text => text.text == "The server stand-in answers api/server_config/get_config with E10001.\n\nエラーコード：E10001");
		}
	}
}
