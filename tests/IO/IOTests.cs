using System;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using Scramble.Lib.Util.ThreadUtil;
using Scramble.SaveData;
using UnityEngine;
using Xunit;

namespace Tests.IO
{
	[Collection("Engine")]
	public class IOTests : IDisposable
	{
		public IOTests() { FrameLoop.Reset(); }
		public void Dispose() { FrameLoop.Reset(); }

		[Fact]
		public void SaveDataWrittenAsJsonIsReadBackOnTheParsingThread()
		{
			var saved = new UserTempSaveData();
			saved.guild.AddViewedChatBoard(7, 3, "guild");
			saved.guild.lastViewChatScrollPos = 0.25f;
			saved.guild.lastPlayedBattleTime_FromGuildEvent = 12345678901L;

			var job = new FromJsonAsync<UserTempSaveData>(JsonUtility.ToJson(saved));
			job.Abort(); // waits for the parsing thread

			Assert.True(job.isDone);
			var guild = job.Result.guild;
			Assert.Equal(new object[] { 7, "guild", 3, 0.25f, 12345678901L },
				new object[] { guild.guildID, guild.guildName, guild.lastViewChatID, guild.lastViewChatScrollPos, guild.lastPlayedBattleTime_FromGuildEvent });
			// The read boards come back through the array (the working list is a property, not saved).
			Assert.False(guild.AddViewedChatBoard(7, 3, "guild"));
			Assert.True(guild.AddViewedChatBoard(7, 5, "guild"));
		}

		// A take-over recorded at the last start (Menu_TakeOver) gives the device id until it is dropped, as a login that
		// found no user drops it (Apis.Api_LoginFlow); then the device's own id is used.
		[Fact]
		public void ARecordedTakeOverIdIsTheDeviceIdUntilTheTakeOverIsDropped()
		{
			ServerURL.SetBaseURL(new ServerURL("takeover", "http://127.0.0.1/", "http://127.0.0.1/", false, "127.0.0.1", 0, "127.0.0.1", false));
			DeviceManager.ClearUUID();
			DeviceManager.LoadTakeOverData();
			DeviceManager.takeOverData.IsTakeOver = true;
			DeviceManager.takeOverData.TakeOver_UUID = "taken-over";
			DeviceManager.SaveTakeOverData();
			try
			{
				Assert.Equal("taken-over", DeviceManager.CreateUUID());
				Assert.Equal("taken-over", DeviceManager.GetUUID());

				DeviceManager.takeOverData.TakeOver_UUID = null;
				DeviceManager.SaveTakeOverData();
				var own = DeviceManager.CreateUUID();
				Assert.NotEqual("taken-over", own);
				Assert.Equal(own, DeviceManager.GetUUID());
			}
			finally
			{
				DeviceManager.ClearUUID();
				DeviceManager.ClearTakeOverData();
			}
		}
	}
}
