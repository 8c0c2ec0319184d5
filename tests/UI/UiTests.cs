/*
 * Tests for UI components, each building GameObjects in code, advancing them with a manually
 * stepped FrameLoop and asserting on the results. Private serialized fields are filled through
 * reflection by Set, standing in for inspector wiring, so each scene is fully set up before the
 * first step. The constructor and Dispose both reset FrameLoop, so no test inherits timing or
 * queued work from another. Tests in the "Engine" collection are not run in parallel by xUnit,
 * which matters because FrameLoop, Resources and the server data pool are shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Scramble.Game.Common.Animation;
using Scramble.Game.Common.IconList;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI
{
	[Collection("Engine")]
	public class UiTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for every test and disposes it afterwards, so this reset
		/// runs before each test and the one in Dispose runs after it.
		/// </summary>
		public UiTests() { FrameLoop.Reset(); }
		public void Dispose() { FrameLoop.Reset(); }

		// What the inspector would have set on a serialized field.
		static void Set(object target, string field, object value)
		{
			// The walk up BaseType is needed because GetField with NonPublic does not return
			// private fields declared on a base class; a name that matches nowhere throws
			// MissingFieldException.
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new MissingFieldException(field);
		}

		/// <summary>
		/// The pointer event carries no EventSystem and only the left button set, which is all the
		/// handlers called here read.
		/// </summary>
		static PointerEventData Left() { return new PointerEventData(null) { button = PointerEventData.InputButton.Left }; }

		// An alpha animation on an image, along a curve from 0 at 0 s to 1 at 1 s (flat tangents).
		static MenuParts_CurveAnimationAlpha AlphaCurveOverOneSecond(string name, out Image image)
		{
			var go = new GameObject(name);
			image = go.AddComponent<Image>();
			var anim = go.AddComponent<MenuParts_CurveAnimationAlpha>();
			var curve = new AnimationCurve();
			// The Keyframe initializers leave both tangents at 0, which makes the curve flat at
			// each end: at s = 0.25 it gives 3(0.0625) − 2(0.015625) = 0.15625.
			curve.keys = new[] { new Keyframe { time = 0f, value = 0f }, new Keyframe { time = 1f, value = 1f } };
			Set(anim, "m_curve", curve);
			Set(anim, "m_duration", 1f);
			return anim;
		}

		[Fact]
		public void ButtonClickRunsTheListenerItsComponentRegisteredAtStart()
		{
			var go = new GameObject("btn");
			var button = go.AddComponent<Button>();
			var animator = go.AddComponent<Animator>();
			go.AddComponent<AnimatorTriggerBoolSetButton>();
			// This step comes before the first click so the component's start-up registration has
			// already run; the two clicks then show that the listener flips the bool each time.
			FrameLoop.Step();

			button.OnPointerClick(Left());
			Assert.True(animator.GetBool(""));
			button.OnPointerClick(Left());
			Assert.False(animator.GetBool(""));
		}

		// A plain press enlarges the flash button and lights its flash; a click then fades the flash out, hides it and
		// brings the button back to its own scale.
		[Fact]
		public void FlashButtonClickedComesBackToItsScaleAndHidesTheFlash()
		{
			var go = new GameObject("flash");
			var art = new GameObject("art").AddComponent<RectTransform>();
			var glow = new GameObject("glow").AddComponent<Image>();
			art.SetParent(go.transform);
			var button = go.AddComponent<ButtonFlashEffectMove>();
			button.flashImages = new[] { glow };
			button.scaleObjects = new[] { art };
			FrameLoop.Step();

			button.OnPointerDown(Left());
			// Ten frames after the press, the art must have reached 1.2 times its scale while the
			// glow is shown.
			for (int i = 0; i < 10; i++) FrameLoop.Step();
			Assert.Equal(1.2f, art.localScale.x, 3);
			Assert.True(glow.gameObject.activeSelf);
			button.OnPointerUp(Left());
			button.OnPointerClick(Left());
			// Sixty frames after release and click leave room for the fade-out to end before the
			// scale and visibility are checked.
			for (int i = 0; i < 60; i++) FrameLoop.Step();
			Assert.Equal(Vector3.one, art.localScale);
			Assert.False(glow.gameObject.activeSelf);
		}

		// The clear that keeps the fort cut-in leaves a playing fort cut-in on screen, and clears any other cut-in.
		[Fact]
		public void ClearWithoutFortCutinKeepsOnlyAPlayingFortCutin()
		{
			var view = new GameObject("cutins").AddComponent<CutinDisplayView>();
			var center = new GameObject("center").AddComponent<Scramble.Lib.CRIWrapper.MovieAttacher>();
			Set(view, "m_cutinTop", new GameObject("top").AddComponent<Scramble.Lib.CRIWrapper.MovieAttacher>());
			Set(view, "m_cutinCenter", center);
			Set(view, "m_cutinBottom", new GameObject("bottom").AddComponent<Scramble.Lib.CRIWrapper.MovieAttacher>());
			center.PlayMovie("fort.usm");
			// The current cut-in type is written straight to the view; it alone decides whether
			// the playing centre movie survives the clear.
			view.m_currentCutinType = Scramble.InGame.Model.CutinRequest.CutinType.FORT_BROKEN;
			view.ClearWithoutFortCutin();
			Assert.True(center.playing);
			Assert.True(center.gameObject.activeSelf);

			view.m_currentCutinType = Scramble.InGame.Model.CutinRequest.CutinType.OTHER;
			view.ClearWithoutFortCutin();
			Assert.False(center.playing);
			Assert.False(center.gameObject.activeSelf);
		}

		[Fact]
		public void CurveAnimationFadesTheImageAlongItsCurveOverFrames()
		{
			Image image;
			var anim = AlphaCurveOverOneSecond("fade", out image);
			// The target is the animation's own object, which holds the Image whose alpha the
			// curve drives.
			anim.SetTarget(anim.gameObject);

			anim.PlayOnce();
			// The coroutine writes the value of the time reached before each frame; flat tangents at
			// both keys give 3s^2 - 2s^3, then the end value once the duration has passed.
			var expected = new[] { 0f, 0.15625f, 0.5f, 0.84375f, 1f };
			foreach (var a in expected)
			{
				// Each 0.25 s step writes the value for the time before that step, so step one
				// writes s = 0 and step five writes s = 1, after which the playback has stopped.
				FrameLoop.Step(0.25f);
				Assert.Equal(a, image.color.a, 4);
			}
			Assert.False(anim.IsPlaying);
		}

		[Fact]
		public void AutoPlayLoopThatIsNotSynchronizedAdvancesAndWrapsEachFrame()
		{
			Image image;
			var anim = AlphaCurveOverOneSecond("loop", out image);
			Set(anim, "m_autoPlay", true);
			Set(anim, "m_loop", true);

			// After the last key the loop starts over from the first.
			foreach (var a in new[] { 0.15625f, 0.5f, 0.84375f, 0f, 0.15625f })
			{
				// Unlike PlayOnce, the autoplay loop advances 0.25 s before writing, so the first
				// value is for s = 0.25; the fourth step reaches s = 1, which wraps to 0 and gives
				// 0, not the end value 1.
				FrameLoop.Step(0.25f);
				Assert.Equal(a, image.color.a, 4);
			}
		}

		[Fact]
		public void FadeCurveOfATweenerGroupSetsItsPanelsAlpha()
		{
			var tweener = new GameObject("popup").AddComponent<AnimationCurveTweener>();
			var panel = new GameObject("panel").AddComponent<CanvasGroup>();
			var step = new AnimationCurve();
			step.keys = new[]
			{
				new Keyframe { time = 0f, value = 0f, outTangent = float.PositiveInfinity },
				new Keyframe { time = 1f, value = 1f },
			};
			tweener.tweenCurveGroups.Add(new AnimationCurveGroupData
			{
				showType = AnimationCurveGroupData.AnimType.open,
				tweenCurves = new List<TweenCurveData> { new TweenCurveData { tweenType = TweenCurveData.TweenType.alpha, curve = step, min = 0.2f, max = 1f } },
			});
			tweener.RefreshData();
			tweener.SetFadePanel(panel);

			var fade = tweener.GetOpenCurveData().TweenCurve_Fade[0];
			// EvaluteValue takes the time and the current alpha and returns the new one; the test
			// writes it back itself, and targetObject is the panel given to SetFadePanel.
			fade.targetObject.alpha = fade.EvaluteValue(0.9f, fade.targetObject.alpha);
			// A stepped key holds its value until the next key.
			Assert.Equal(0.2f, panel.alpha, 4);
			fade.targetObject.alpha = fade.EvaluteValue(1f, fade.targetObject.alpha);
			Assert.Equal(1f, panel.alpha);
			// Only an open group was added, so there is no close curve data.
			Assert.Null(tweener.GetCloseCurveData());
		}

		// A random factor from 0 to 1 scales the authored min by a draw from that range; the default factor keeps max.
		[Fact]
		public void ARandomFactorFromZeroToOneScalesTheCurvesMin()
		{
			// Seeding the generator makes the draw repeat on every run.
			UnityEngine.Random.InitState(7);
			var data = new TweenCurveData { min = 10f, max = 20f, randomMinFactor = new Vector2(0f, 1f) };
			data.RefreshRandomMinMaxData();
			// With a factor drawn from 0 to 1, min 10 can end anywhere from 0 to 10; the upper
			// bound of 9.99 also requires the draw to have changed it.
			Assert.InRange(data.min, 0f, 9.99f);
			Assert.Equal(20f, data.max);
		}

		[Fact]
		public void StateEnterSetsTheParameterItNamesByItsHash()
		{
			var animator = new GameObject("actor").AddComponent<Animator>();
			var state = ScriptableObject.CreateInstance<ActorStateMachine>();
			state.m_torrigerStateName = "move";
			state.m_parameterType = AnimatorControllerParameterType.Bool;
			// The default value is given as text and must be read as a bool because the parameter
			// type is Bool.
			state.m_defaultValue = "true";

			// The state callback is invoked directly with an empty state info and layer 0.
			state.OnStateEnter(animator, new AnimatorStateInfo(), 0);
			Assert.True(animator.GetBool("move"));
		}

		[Fact]
		public void HeldArrowTriggerTurnsTheModelUntilEitherArrowIsReleased()
		{
			var viewer = new GameObject("viewer").AddComponent<LordModelViewer>();
			var model = new GameObject("model").transform;
			var right = new GameObject("right").AddComponent<EventTrigger>();
			var left = new GameObject("left").AddComponent<EventTrigger>();
			Set(viewer, "m_LordObjectTrans", model);
			Set(viewer, "m_btnCursorRight", right);
			Set(viewer, "m_btnCursorLeft", left);
			// The first step lets the viewer hook up its arrow triggers before any press.
			FrameLoop.Step();

			right.OnPointerDown(Left());
			FrameLoop.Step();
			FrameLoop.Step();
			// After two frames the model has turned −2.2 degrees about y, read back as 357.8
			// because localEulerAngles stay within 0 to 360.
			Assert.Equal(360f - 2.2f, model.localEulerAngles.y, 2);
			left.OnPointerUp(Left());
			// Releasing the left arrow, not the one pressed, stops the turn: another frame leaves
			// the angle unchanged.
			FrameLoop.Step();
			Assert.Equal(360f - 2.2f, model.localEulerAngles.y, 2);
		}

		[Fact]
		public void VolumeSliderReleasedFarFromEveryPointReportsNoValue()
		{
			new GameObject("sound").AddComponent<Scramble.Lib.Sound.SoundPool>().gameObject.AddComponent<Norberex.BaseSystem.Sound.SoundSystem>();
			var slider = new GameObject("slider").AddComponent<MenuParts_VolumeSlider>();
			var knob = new GameObject("knob").AddComponent<Scramble.Lib.UGUI.UGUIDragGameObject>();
			Set(slider, "m_sliderObject", knob);
			Set(slider, "m_sliderAreaObject", new GameObject("area").AddComponent<Scramble.Lib.UGUI.UGUIPointerHandler>());
			Set(slider, "m_effectLineObject", new GameObject("line").AddComponent<Image>());
			var points = new List<Transform>();
			for (int i = 0; i <= 10; i++)
			{
				points.Add(new GameObject("p" + i).transform);
				// Eleven points sit 50 apart along x, point i at x = 50i.
				points[i].position = new Vector3(i * 50f, 0f, 0f);
			}
			Set(slider, "m_pointList", points);
			FrameLoop.Step();

			var reported = new List<int>();
			// Both callbacks append to one list, so any value the slider reports is caught; 5 is
			// the starting value.
			slider.Setup(reported.Add, reported.Add, 5);
			knob.transform.position = new Vector3(250f, 300f, 0f);
			// At (250, 300) the knob is level with point 5 in x but 300 units above the line, so
			// no value is reported.
			knob.OnEndDrag(Left());
			Assert.Empty(reported);
			knob.transform.position = new Vector3(310f, 20f, 0f);
			// At (310, 20) the nearest point is p6 at (300, 0), about 22.4 away, so 6 is reported.
			knob.OnEndDrag(Left());
			Assert.Equal(new[] { 6 }, reported);
		}

		[Fact]
		public void RapidTapDuringTheScreenOutSlideStillLoadsThePagesOnceTheTapsStop()
		{
			// The RectTransform is passed to the GameObject constructor so it exists before
			// IconListScroll is added.
			var scroll = new GameObject("scroll", typeof(RectTransform)).AddComponent<IconListScroll>();
			Set(scroll, "m_pos", scroll.gameObject.AddComponent<IconListScrollPosition>());
			Set(scroll, "m_prevBtn", new GameObject("prev").AddComponent<Button>());
			Set(scroll, "m_nextBtn", new GameObject("next").AddComponent<Button>());
			var pages = new List<IconListPage>();
			for (int i = 0; i < 3; i++)
			{
				var page = new GameObject("page" + i, typeof(RectTransform)).AddComponent<IconListPage>();
				// The three pages start at x = −640, 0 and 640.
				page.ForceSetPositionX((i - 1) * 640f);
				pages.Add(page);
			}
			int loads = 0;
			scroll.Setup(pages, position => loads++, isNext => { }, isNext => { });
			var right = Scramble.Game.Common.IconList.IconList.Direction.Right;

			// A tap during the first slide starts the fast mode; a third tap runs the screen-out
			// slide, and a fourth comes while that slide is still running.
			scroll.ScrollCallback(right);
			FrameLoop.Step(0.01f);
			scroll.ScrollCallback(right);
			for (int i = 0; i < 15; i++) FrameLoop.Step(0.01f);
			scroll.ScrollCallback(right);
			FrameLoop.Step(0.01f);
			scroll.ScrollCallback(right);
			// A hundred 0.01 s frames give a full second for every slide to finish; exactly one
			// load shows that the tap during the screen-out slide neither drops the page load nor
			// repeats it.
			for (int i = 0; i < 100; i++) FrameLoop.Step(0.01f);

			Assert.Equal(1, loads);
		}

		[Fact]
		public void TipsClosedDuringAPageChangeTurnPagesAgainWhenReopened()
		{
			var root = new GameObject("tips", typeof(RectTransform));
			// The root stays inactive while fields are wired, so the tips component does not start
			// up against unset references; it is activated once all are set.
			root.SetActive(false);
			var tips = root.AddComponent<MenuParts_TipsTutorial>();
			foreach (var name in new[] { "m_prevBtn", "m_nextBtn", "m_invisibleBtnL", "m_invisibleBtnR" })
				Set(tips, name, new GameObject(name).AddComponent<Button>());
			foreach (var name in new[] { "m_prevBtnCanvasGroup", "m_nextBtnCanvasGroup", "m_invisibleBtnLCanvasGroup", "m_invisibleBtnRCanvasGroup" })
				Set(tips, name, new GameObject(name).AddComponent<CanvasGroup>());
			foreach (var name in new[] { "m_buttonRoot", "m_pageRoot", "m_frameRoot" })
				Set(tips, name, new GameObject(name).AddComponent<RectTransform>());
			foreach (var name in new[] { "m_leftButton", "m_rightButton" })
			{
				var button = new GameObject(name);
				button.SetActive(false);
				Set(tips, name, button.AddComponent<Scramble.Game.Common.MenuParts_ButtonSwitch>());
			}
			Set(tips, "m_nextText", new GameObject("next text"));
			var title = new GameObject("title").AddComponent<Text>();
			var window = new GameObject("window").AddComponent<MenuParts_TipsWindow>();
			Set(window, "m_title", title);
			Set(window, "m_description", new GameObject("description").AddComponent<Text>());
			Set(tips, "m_imageOffWindow", window);
			Set(tips, "m_imageOnWindow", new GameObject("image window").AddComponent<MenuParts_TipsWindow>());
			var page = new GameObject("page").AddComponent<MenuParts_TipsPage>();
			var dot = new GameObject("dot").AddComponent<MenuParts_TipsPageSwitch>();
			Set(dot, "m_image", dot.gameObject.AddComponent<Image>());
			Set(page, "m_pageBase", dot.gameObject);
			Set(tips, "m_page", page);
			var anim = new GameObject("anim");
			anim.transform.SetParent(root.transform, false);
			anim.AddComponent<CanvasGroup>();
			var change = anim.AddComponent<MenuParts_TipsPageChangeAnim>();
			Set(change, "m_animAlpha", anim.AddComponent<YTweenCanvasGroupAlpha>());
			Set(change, "m_animPos", anim.AddComponent<YTweenPosition>());
			foreach (var name in new[] { "m_outToLeft", "m_inFromRight" })
			{
				// The two slide settings are private objects inside the change animation; each
				// gets a duration of 0.5 s, so a page change is still running 0.1 s after the
				// click.
				var setting = typeof(MenuParts_TipsPageChangeAnim).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(change);
				Set(setting, "m_duration", 0.5f);
			}
			Set(tips, "m_pageChangeAnim", change);
			root.SetActive(true);
			var data = new[] { "one", "two", "three" }.Select(t => new Scramble.Game.Master.TipsMasterData { title = t }).ToArray();
			// The next button is read back from the private field on MenuParts_TipsBase, where it
			// is declared.
			var next = (Button)typeof(MenuParts_TipsBase).GetField("m_nextBtn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tips);

			// The tip is closed while the first page slides out, then opened again.
			tips.Setup(data);
			FrameLoop.Step(0.1f);
			next.onClick.Invoke();
			FrameLoop.Step(0.1f);
			tips.StartCoroutine(tips.Deactive());
			FrameLoop.Step(0.1f);
			tips.Setup(data);
			FrameLoop.Step(0.1f);
			next.onClick.Invoke();
			for (int i = 0; i < 20; i++) FrameLoop.Step(0.1f);

			// After reopening, a single next press must reach the second tip, so the page change
			// cut off by the close does not leave the tips stuck.
			Assert.Equal("two", title.text);
		}

		// A card's hold direction Left (width 40, as MenuConfig_OutGameCard sets it): a drag straight or slightly up to
		// the left is held, one upward is not.
		[Fact]
		public void ADragStraightOrSlightlyUpToTheLeftIsHeldByTheLeftDirection()
		{
			var left = new[] { new Scramble.Lib.Util.UGUIUtil.HoldAngleInfo { dir = Scramble.Lib.Util.UGUIUtil.eDirection.Left, angleWidth = 40f } };
			// A drag straight left is held, and so is one about 5.7 degrees above it (rise 1 over
			// run 10); a drag straight up is not.
			Assert.True(Scramble.Lib.Util.UGUIUtil.IsHoldAngle(Vector3.zero, new Vector3(-10f, 0f, 0f), left));
			Assert.True(Scramble.Lib.Util.UGUIUtil.IsHoldAngle(Vector3.zero, new Vector3(-10f, 1f, 0f), left));
			Assert.False(Scramble.Lib.Util.UGUIUtil.IsHoldAngle(Vector3.zero, new Vector3(0f, 10f, 0f), left));
		}

		// A sound effect and a voice of one file name are two clips (Sound/SE/ and Sound/Voice/), each played for its own.
		[Fact]
		public void ASoundEffectAndAVoiceOfOneNameKeepTheirOwnClips()
		{
			var se = new AudioClip();
			var voice = new AudioClip();
			Resources.Register("Sound/SE/same_name", se);
			Resources.Register("Sound/Voice/same_name", voice);
			var pool = new GameObject("sound").AddComponent<Scramble.Lib.Sound.SoundPool>();
			// Assert.Same checks that each type returns the very clip registered under its own
			// folder.
			Assert.Same(se, pool.GetResource("same_name", "se").audioClip);
			Assert.Same(voice, pool.GetResource("same_name", "voice").audioClip);
		}

		// A received chest's title row shows the chest's master name, not the record's description (the gift row's text).
		[Fact]
		public void TreasureTitleShowsTheChestsMasterName()
		{
			// An AssetManager with an empty ABTable is put on a "Root" object before the title is
			// set up.
			typeof(Norberex.BaseSystem.AB.AssetManager).GetField("m_table", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(new GameObject("Root").AddComponent<Norberex.BaseSystem.AB.AssetManager>(), new Norberex.BaseSystem.AB.ABTable());
			var pool = Scramble.Lib.Api.ServerDataPool.Instance;
			// The server data pool is one shared instance, so the master data is cleared before
			// adding and again in finally, keeping it from reaching other tests.
			pool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.TreasureBoxMasterData);
			pool.AddData(new Scramble.Game.Master.TreasureBoxMasterData { id = 7, name = "銀の宝箱", image_name = "7002" });
			try
			{
				var go = new GameObject("title");
				var title = go.AddComponent<Scramble.Game.Home.Gift.MenuParts_GiftTreasureTitle>();
				var text = go.AddComponent<Text>();
				Set(title, "m_image", go.AddComponent<Image>());
				Set(title, "m_text", text);
				// The record's master_id 7 matches the master added above, and its description
				// differs from the master name, so the assertion tells the two apart.
				title.Setup(new Scramble.Game.Master.TreasureBoxData { master_id = 7, description = "クエスト報酬" });
				Assert.Equal("銀の宝箱", text.text);
			}
			finally { pool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.TreasureBoxMasterData); }
		}
	}
}
