using System;
using System.Collections.Generic;
using UnityEngine;
using Utage;
using Xunit;

namespace Tests.PlayMakerUtage
{
	[Collection("Engine")]
	public class UtageTests : IDisposable
	{
		public UtageTests() { FrameLoop.Reset(); }
		public void Dispose() { FrameLoop.Reset(); }

		[Fact]
		public void ScrambleCustomCommandMakesFindHideMessageWindowThatHidesTheNamedWindows()
		{
			var engine = new GameObject("AdvEngine").AddComponent<AdvEngine>();
			var custom = new GameObject("CustomCommand");
			custom.transform.SetParent(engine.transform, false);
			custom.AddComponent<ScrambleCustomCommand>();
			var talk = new AdvMessageWindow("Talk");
			var name = new AdvMessageWindow("Name");
			var other = new AdvMessageWindow("Other");
			engine.MessageWindowManager.AllWindows.Add("Talk", talk);
			engine.MessageWindowManager.AllWindows.Add("Name", name);
			engine.MessageWindowManager.AllWindows.Add("Other", other);

			var grid = new StringGrid("chapter", "main", CsvType.Tsv);
			grid.AddRow(new List<string> { "Command", "Arg1" });
			grid.AddRow(new List<string> { "*start", "" });
			grid.AddRow(new List<string> { "FindHideMessageWindow", "Talk,Missing,Name" });
			var chapter = ScriptableObject.CreateInstance<AdvChapterData>();
			chapter.DataList.Add(grid);
			var scenarios = ScriptableObject.CreateInstance<AdvImportScenarios>();
			scenarios.AddChapter(chapter);

			engine.BootFromExportData(scenarios, string.Empty);
			engine.StartGame("start");
			FrameLoop.Step();

			Assert.False(talk.IsActive);
			Assert.False(name.IsActive);
			Assert.True(other.IsActive);
			Assert.True(engine.IsEndScenario);
		}
	}
}
