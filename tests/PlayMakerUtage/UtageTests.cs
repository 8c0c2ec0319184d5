using System;
using System.Collections.Generic;
using UnityEngine;
using Utage;
using Xunit;

namespace Tests.PlayMakerUtage
{
	// When ScrambleCustomCommand compiles, UtageTests.cs.pending replaces this file: the same command made through it.
	[Collection("Engine")]
	public class UtageTests : IDisposable
	{
		public UtageTests() { FrameLoop.Reset(); }
		public void Dispose() { FrameLoop.Reset(); }

		[Fact]
		public void FindHideMessageWindowHidesTheNamedWindowsAndSkipsAnUnknownOne()
		{
			var engine = new GameObject("AdvEngine").AddComponent<AdvEngine>();
			var talk = new AdvMessageWindow("Talk");
			var name = new AdvMessageWindow("Name");
			var other = new AdvMessageWindow("Other");
			engine.MessageWindowManager.AllWindows.Add("Talk", talk);
			engine.MessageWindowManager.AllWindows.Add("Name", name);
			engine.MessageWindowManager.AllWindows.Add("Other", other);
			var grid = new StringGrid("chapter", "main", CsvType.Tsv);
			grid.AddRow(new List<string> { "Command", "Arg1" });
			StringGridRow row = grid.AddRow(new List<string> { "FindHideMessageWindow", "Talk,Missing,Name" });

			new AdvCommandFindHideMessageWindow(row).DoCommand(engine);

			Assert.False(talk.IsActive);
			Assert.False(name.IsActive);
			Assert.True(other.IsActive);
		}
	}
}
