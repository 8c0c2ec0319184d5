/*
 * Drives the scene changer through the frame loop. Root builds a root object with an asset
 * manager, a dialog manager and a scene changer. It registers each comma-separated path with the
 * scene info list and with a builder that makes a TestScreen named after that path, then clears
 * the shared log. The tests call Change or Undo, step frames until IsTransition is false, and read
 * what TestScreen's hooks recorded in its static fields. That state outlives each test, so Root
 * empties the log, and the constructor and Dispose reset the frame loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Scene;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.IO
{
	[Collection("Engine")]
	public class SceneAndReplyTests : IDisposable
	{
		public SceneAndReplyTests() { FrameLoop.Reset(); }
		public void Dispose() { FrameLoop.Reset(); }

		class TestScreen : AbstractSceneRoot
		{
			/// <summary>
			/// Static so the test can read what screens made by the builders record; each OnInit
			/// appends the object's name, which is the scene path.
			/// </summary>
			public static readonly List<string> log = new List<string>();
			/// <summary>
			/// Holds the dictionary from the most recent OnSetArg; Root does not reset it.
			/// </summary>
			public static Dictionary<string, object> lastArg;

			protected override void OnSetArg(Dictionary<string, object> arg) { lastArg = arg; }
			protected override void OnInit() { log.Add(name); }
			/// <summary>
			/// The enumerator yields once, so a screen's termination takes at least one frame.
			/// </summary>
			protected override IEnumerator OnTerm() { yield return null; }
		}

		static SceneChanger Root(string scenes)
		{
			var root = new GameObject("Root");
			root.AddComponent<AssetManager>();
			var dialogs = root.AddComponent<DialogManager>();
			var dialogRoot = new GameObject("UIRoot(Dialog)").AddComponent<DialogUIRoot>();
			dialogRoot.uiAnchor = dialogRoot.gameObject.AddComponent<Canvas>();
			// The dialog root is a prefab in the game; here it is put in place of the loaded one.
			typeof(DialogManager).GetField("_dialogUIRoot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialogs, dialogRoot);
			var changer = root.AddComponent<SceneChanger>();
			foreach (var path in scenes.Split(','))
			{
				root.GetComponent<SceneInfoList>().RegisterSceneInfo(path);
				// The builder is keyed by the "Scenes/"-prefixed name that the test later looks up
				// with GetSceneByName; a foreach variable is fresh on each pass, so each builder
				// names its object after its own path.
				SceneManager.RegisterBuilder("Scenes/" + path, s => new GameObject(path).AddComponent<TestScreen>());
			}
			TestScreen.log.Clear();
			return changer;
		}

		[Fact]
		public void ChangeLoadsTheSceneWithItsArgumentsAndUndoGoesBack()
		{
			var changer = Root("IoA,IoB");

			// The query becomes the argument dictionary: "x=1" gives key x with value "1", and the
			// bare "y" gives key y with a null value, as the next assert checks.
			changer.Change("IoA?x=1&y");
			// RunUntil gives false if the transition is still running after 30 frames, which fails
			// the test.
			Assert.True(FrameLoop.RunUntil(() => !changer.IsTransition, 30));
			Assert.Equal(new Dictionary<string, object> { { "x", "1" }, { "y", null } }, TestScreen.lastArg);

			changer.Change("IoB");
			Assert.True(FrameLoop.RunUntil(() => !changer.IsTransition, 30));
			changer.Undo();
			Assert.True(FrameLoop.RunUntil(() => !changer.IsTransition, 30));
			FrameLoop.Step();

			// Undo brings IoA back through a new screen, so the log gets a third entry; IoB's
			// scene is gone and IoA's scene holds a single root object.
			Assert.Equal(new[] { "IoA", "IoB", "IoA" }, TestScreen.log);
			Assert.Equal("IoA", changer.NowActiveScene);
			Assert.Single(SceneManager.GetSceneByName("Scenes/IoA").GetRootGameObjects());
			Assert.False(SceneManager.GetSceneByName("Scenes/IoB").IsValid());
		}

		[Fact]
		public void UnknownPathIsReportedAsInvalidScene()
		{
			var changer = Root("IoC");
			var errors = new List<SceneChanger.eError>();
			changer.SetErrorCallback(errors.Add);

			// Nowhere was never registered, so one frame later the callback has received
			// InvalidScene exactly once and no transition is left running.
			changer.Change("Nowhere?x=1");
			FrameLoop.Step();

			Assert.Equal(new[] { SceneChanger.eError.InvalidScene }, errors);
			Assert.False(changer.IsTransition);
		}
	}
}
