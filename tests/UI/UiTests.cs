using System;
using System.Collections.Generic;
using System.Reflection;
using Scramble.Game.Common.Animation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI
{
	[Collection("Engine")]
	public class UiTests : IDisposable
	{
		public UiTests() { FrameLoop.Reset(); }
		public void Dispose() { FrameLoop.Reset(); }

		// What the inspector would have set on a serialized field.
		static void Set(object target, string field, object value)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new MissingFieldException(field);
		}

		static PointerEventData Left() { return new PointerEventData(null) { button = PointerEventData.InputButton.Left }; }

		[Fact]
		public void ButtonClickRunsTheListenerItsComponentRegisteredAtStart()
		{
			var go = new GameObject("btn");
			var button = go.AddComponent<Button>();
			var animator = go.AddComponent<Animator>();
			go.AddComponent<AnimatorTriggerBoolSetButton>();
			FrameLoop.Step();

			button.OnPointerClick(Left());
			Assert.True(animator.GetBool(""));
			button.OnPointerClick(Left());
			Assert.False(animator.GetBool(""));
		}

		[Fact]
		public void CurveAnimationFadesTheImageAlongItsCurveOverFrames()
		{
			var go = new GameObject("fade");
			var image = go.AddComponent<Image>();
			var anim = go.AddComponent<MenuParts_CurveAnimationAlpha>();
			var curve = new AnimationCurve();
			curve.keys = new[] { new Keyframe { time = 0f, value = 0f }, new Keyframe { time = 1f, value = 1f } };
			Set(anim, "m_curve", curve);
			Set(anim, "m_duration", 1f);
			anim.SetTarget(go);

			anim.PlayOnce();
			// The coroutine writes the value of the time reached before each frame; flat tangents at
			// both keys give 3s^2 - 2s^3, then the end value once the duration has passed.
			var expected = new[] { 0f, 0.15625f, 0.5f, 0.84375f, 1f };
			foreach (var a in expected)
			{
				FrameLoop.Step(0.25f);
				Assert.Equal(a, image.color.a, 4);
			}
			Assert.False(anim.IsPlaying);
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
			fade.targetObject.alpha = fade.EvaluteValue(0.9f, fade.targetObject.alpha);
			// A stepped key holds its value until the next key.
			Assert.Equal(0.2f, panel.alpha, 4);
			fade.targetObject.alpha = fade.EvaluteValue(1f, fade.targetObject.alpha);
			Assert.Equal(1f, panel.alpha);
			Assert.Null(tweener.GetCloseCurveData());
		}

		[Fact]
		public void StateEnterSetsTheParameterItNamesByItsHash()
		{
			var animator = new GameObject("actor").AddComponent<Animator>();
			var state = ScriptableObject.CreateInstance<ActorStateMachine>();
			state.m_torrigerStateName = "move";
			state.m_parameterType = AnimatorControllerParameterType.Bool;
			state.m_defaultValue = "true";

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
			FrameLoop.Step();

			right.OnPointerDown(Left());
			FrameLoop.Step();
			FrameLoop.Step();
			Assert.Equal(360f - 2.2f, model.localEulerAngles.y, 2);
			left.OnPointerUp(Left());
			FrameLoop.Step();
			Assert.Equal(360f - 2.2f, model.localEulerAngles.y, 2);
		}
	}
}
