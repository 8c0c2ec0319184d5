/*
 * Holds popup animation curves set in the editor and writes them into AnimationClips.
 * UpdateAnimationClip picks the open or close clip, curve list and duration, clears the clip, then
 * writes each curve under the relative path of its target (Bg, Popup or All). Each curve's key
 * times are scaled by the duration, and its tween type picks the animated component type and
 * property name.
 */
using CommonLib.UI.UGUILibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.Common
{
	/// <summary>
	/// ポップアップアニメーションのカーブ設計のアセット
	/// </summary>
	[ExecuteInEditMode]
	public class PopupAnimationCurveSettings : ScriptableObject
	{
		/// <summary>
		/// Scale for the key times of the open curves: a key at time 1 lands at this many seconds.
		/// </summary>
		[SerializeField]
		float m_openDuration;
		[SerializeField]
		float m_closeDuration;
		[SerializeField]
		List<CurveData> m_openCurves;
		[SerializeField]
		List<CurveData> m_closeCurve;
		[SerializeField]
		DialogUIRoot m_dialogUIRoot;
		[SerializeField]
		AnimationClip m_openAnimationClip;
		[SerializeField]
		AnimationClip m_closeAnimationClip;
		/// <summary>
		/// Path from the animated root to the background object; every Bg curve is bound here, and
		/// the Popup and All paths below work the same way.
		/// </summary>
		[SerializeField]
		string m_animationClipBgRelativePath;
		[SerializeField]
		string m_animationClipPopupRelativePath;
		[SerializeField]
		string m_animationClipAllRelativePath;

		/// <summary>
		/// 開くアニメーションの時間
		/// </summary>
		public float openDuration
		{
			get
			{
				return m_openDuration;
			}
		}

		/// <summary>
		/// 閉じるアニメーションの時間
		/// </summary>
		public float closeDuration
		{
			get
			{
				return m_closeDuration;
			}
		}

		/// <summary>
		/// ポップアップ開く時のアニメーションカーブ
		/// </summary>
		public List<CurveData> openCurves
		{
			get
			{
				return m_openCurves;
			}
		}

		/// <summary>
		/// ポップアップ閉じる時のアニメーションカーブ
		/// </summary>
		public List<CurveData> closeCurves
		{
			get
			{
				return m_closeCurve;
			}
		}

		/// <summary>
		/// ダイアログのアニメーションを制御するルート
		/// </summary>
		public DialogUIRoot dialogUIRoot
		{
			get
			{
				return m_dialogUIRoot;
			}
		}

		/// <summary>
		/// 開くアニメーションのClip
		/// </summary>
		public AnimationClip openAnimationClip
		{
			get
			{
				return m_openAnimationClip;
			}
			// Lets a caller swap which clip UpdateAnimationClip overwrites.
			set
			{
				m_openAnimationClip = value;
			}
		}

		/// <summary>
		/// 閉じるアニメーションのClip
		/// </summary>
		public AnimationClip closeAnimationClip
		{
			get
			{
				return m_closeAnimationClip;
			}
			set
			{
				m_closeAnimationClip = value;
			}
		}

		/// <summary>
		/// Overwrites the chosen clip in place, so it must be assigned. ClearCurves runs once
		/// before all three groups are written, so afterwards the clip holds only the curves from
		/// the current list.
		/// </summary>
		public void UpdateAnimationClip(bool openClip)
		{
			AnimationClip clip = openClip ? m_openAnimationClip : m_closeAnimationClip;
			List<CurveData> curves = openClip ? m_openCurves : m_closeCurve;
			float duration = openClip ? m_openDuration : m_closeDuration;

			// 背景
			var targetBg = curves.Where(item => item.target == eTarget.Bg);
			clip.ClearCurves();
			foreach (var item in targetBg)
			{
				var curveScaleing = GetDurationSettingAnimationCurve(item.curve, duration);
				clip.SetCurve(m_animationClipBgRelativePath, GetPropertyType(item.tweenType), GetPropertyName(item.tweenType), curveScaleing);
			}

			// ポップアップ
			var targetPopup = curves.Where(item => item.target == eTarget.Popup);
			foreach (var item in targetPopup)
			{
				var curveScaleing = GetDurationSettingAnimationCurve(item.curve, duration);
				clip.SetCurve(m_animationClipPopupRelativePath, GetPropertyType(item.tweenType), GetPropertyName(item.tweenType), curveScaleing);
			}

			// 全体
			var targetAll = curves.Where(item => item.target == eTarget.All);
			foreach (var item in targetAll)
			{
				var curveScaleing = GetDurationSettingAnimationCurve(item.curve, duration);
				clip.SetCurve(m_animationClipAllRelativePath, GetPropertyType(item.tweenType), GetPropertyName(item.tweenType), curveScaleing);
			}
		}

		/// <summary>
		/// Only time and value are copied, so key tangents and weights from the source are not
		/// carried over. Example: a duration of 0.3 turns a key at time 0.5 into one at 0.15 with
		/// the same value.
		/// </summary>
		AnimationCurve GetDurationSettingAnimationCurve(AnimationCurve curve, float duration)
		{
			AnimationCurve scaledCurve = new AnimationCurve();
			foreach (var key in curve.keys)
			{
				scaledCurve.AddKey(key.time * duration, key.value);
			}
			return scaledCurve;
		}

		/// <summary>
		/// Names are serialized property paths: position and scale use the transform fields,
		/// rotation uses the raw local Euler angle binding, and alpha uses the CanvasGroup field.
		/// Any other type gives an empty name.
		/// </summary>
		string GetPropertyName(TweenCurveData.TweenType type)
		{
			switch (type)
			{
				case TweenCurveData.TweenType.pos_x:
					return "m_LocalPosition.x";
				case TweenCurveData.TweenType.pos_y:
					return "m_LocalPosition.y";
				case TweenCurveData.TweenType.pos_z:
					return "m_LocalPosition.z";
				case TweenCurveData.TweenType.scale_x:
					return "m_LocalScale.x";
				case TweenCurveData.TweenType.scale_y:
					return "m_LocalScale.y";
				case TweenCurveData.TweenType.scale_z:
					return "m_LocalScale.z";
				case TweenCurveData.TweenType.rotate_x:
					return "localEulerAnglesRaw.x";
				case TweenCurveData.TweenType.rotate_y:
					return "localEulerAnglesRaw.y";
				case TweenCurveData.TweenType.rotate_z:
					return "localEulerAnglesRaw.z";
				case TweenCurveData.TweenType.alpha:
					return "m_Alpha";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Matches GetPropertyName: every position, scale and rotation channel binds to
		/// RectTransform and alpha binds to CanvasGroup; any other type returns null.
		/// </summary>
		Type GetPropertyType(TweenCurveData.TweenType type)
		{
			switch (type)
			{
				case TweenCurveData.TweenType.pos_x:
				case TweenCurveData.TweenType.pos_y:
				case TweenCurveData.TweenType.pos_z:
				case TweenCurveData.TweenType.scale_x:
				case TweenCurveData.TweenType.scale_y:
				case TweenCurveData.TweenType.scale_z:
				case TweenCurveData.TweenType.rotate_x:
				case TweenCurveData.TweenType.rotate_y:
				case TweenCurveData.TweenType.rotate_z:
					return typeof(RectTransform);
				case TweenCurveData.TweenType.alpha:
					return typeof(CanvasGroup);
				default:
					return null;
			}
		}

		/// <summary>
		/// 何に対してのアニメーションか
		/// </summary>
		public enum eTarget
		{
			/// <summary>
			/// Each value picks one of the three serialized relative paths in UpdateAnimationClip.
			/// </summary>
			Bg,
			Popup,
			All,
		}

		/// <summary>
		/// アニメーションカーブデータ
		/// </summary>
		[Serializable]
		public struct CurveData
		{
			/// <summary>
			/// 対象
			/// </summary>
			public eTarget target;
			/// <summary>
			/// アニメーションの種類
			/// </summary>
			public TweenCurveData.TweenType tweenType;
			/// <summary>
			/// カーブ
			/// </summary>
			public AnimationCurve curve;
		}
	}
}
