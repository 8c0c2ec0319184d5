/*
 * Runs scenario commands through an AdvEngine that has the game's custom command component on a
 * child object. StartScenario writes a tab-separated grid with a header row, a *start label row
 * and the given command rows. It wraps the grid in a chapter and a scenario set, boots the engine
 * from them and starts at "start". Each test steps one frame and checks IsEndScenario, so a
 * command that stops the scenario on a missing target fails the test.
 */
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
			// Arg1 lists window names separated by commas; Missing has no window and must not stop
			// the rest: Talk and Name end hidden, while Other, not listed, stays active.
			var engine = StartScenario(new[] { "FindHideMessageWindow", "Talk,Missing,Name" });
			var talk = new AdvMessageWindow("Talk");
			var name = new AdvMessageWindow("Name");
			var other = new AdvMessageWindow("Other");
			// The windows are added after StartGame but before the first frame, when the command
			// runs.
			engine.MessageWindowManager.AllWindows.Add("Talk", talk);
			engine.MessageWindowManager.AllWindows.Add("Name", name);
			engine.MessageWindowManager.AllWindows.Add("Other", other);
			FrameLoop.Step();

			Assert.False(talk.IsActive);
			Assert.False(name.IsActive);
			Assert.True(other.IsActive);
			Assert.True(engine.IsEndScenario);
		}

		// An engine with the game's custom commands, started on a one-page scenario of these rows.
		static AdvEngine StartScenario(params string[][] rows)
		{
			var engine = new GameObject("AdvEngine").AddComponent<AdvEngine>();
			var custom = new GameObject("CustomCommand");
			custom.transform.SetParent(engine.transform, false);
			custom.AddComponent<ScrambleCustomCommand>();
			var grid = new StringGrid("chapter", "main", CsvType.Tsv);
			grid.AddRow(new List<string> { "Command", "Arg1", "Arg2" });
			// The label row's name, after its asterisk, is the one StartGame is given below.
			grid.AddRow(new List<string> { "*start", "" });
			foreach (var row in rows) grid.AddRow(new List<string>(row));
			var chapter = ScriptableObject.CreateInstance<AdvChapterData>();
			chapter.DataList.Add(grid);
			var scenarios = ScriptableObject.CreateInstance<AdvImportScenarios>();
			scenarios.AddChapter(chapter);
			engine.BootFromExportData(scenarios, string.Empty);
			engine.StartGame("start");
			return engine;
		}

		[Fact]
		public void GuiActiveCustomNamingAnUnknownGuiLetsTheScenarioGoOn()
		{
			var engine = StartScenario(new[] { "GuiActiveCustom", "Missing", "true" });
			FrameLoop.Step();

			Assert.True(engine.IsEndScenario);
		}

		[Fact]
		public void ImageEffect3DOnACharacterNotShownLetsTheScenarioGoOn()
		{
			var engine = StartScenario(new[] { "ImageEffect3D", "Nobody", "Blur" });
			FrameLoop.Step();

			Assert.True(engine.IsEndScenario);
		}

		[Fact]
		public void ImageEffect3DOnAllCharactersWithNoneShownLetsTheScenarioGoOn()
		{
			// Arg1 is left empty and no character is shown; the scenario must still reach its end
			// in one frame.
			var engine = StartScenario(new[] { "ImageEffect3D", "", "Blur" });
			FrameLoop.Step();

			Assert.True(engine.IsEndScenario);
		}
	}
}
