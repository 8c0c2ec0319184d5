using System;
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
	}
}
