/*
 * Base view for a tutorial cursor. Its target can be a 2D anchored position, a world point, a UI
 * RectTransform on another canvas, a plain Transform, or PlayMaker values naming a scene object.
 * Every path except the 2D one writes a world position to the base transform and reads back the
 * anchored position to add the offset. Showing the object re-applies a list of animator bool flags
 * whose name hashes are computed once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.InGame.Model;
using System;
using HutongGames.PlayMaker;

namespace Scramble.InGame.View
{
	/// <summary>
	/// Tutorial cursor view.
	/// カーソルビュー
	/// ＜該当箇所が画面外にある場合のみ使用すること＞
	/// </summary>
	public class TutorialCursorView : MonoBehaviour
	{
		[Serializable]
		protected class AnimatorFlagSetting
		{
			public string m_flagName;
			public bool m_flag;

			[NonSerialized]
			public int m_hash;

		}
		[SerializeField]
		protected CanvasGroup m_canvasGroup;

		//	カーソル底辺のトランスフォーム
		[SerializeField]
		protected RectTransform m_baseTransform;

		//	カーソルアニメーター
		[SerializeField]
		protected Animator m_animator;

		// カーソルアニメーター初期フラグ
		[SerializeField]
		protected AnimatorFlagSetting[] m_initialAnimatorSettings;

		/// <summary>
		/// The target canvas for RectTransform conversion comes from the TutorialManager singleton.
		/// </summary>
		protected Canvas selfCanvas {
			get { return TutorialManager.Instance.tutorialCanvas; }
		}
		// ハッシュ値初期化フラグ 
		private bool m_isInitializeHash = false;

		/// <summary>
		/// Finds where SetPosition would put the cursor without moving it: it saves the anchored
		/// position, runs the placement, reads the result and restores the original. The drag
		/// subclass uses this for tween endpoints.
		/// </summary>
		protected Vector3 CalcAnchoredPos3D(FsmString targetObject, FsmVector3 pos3D, FsmVector2 pos2D, FsmVector2 offset) {
			Vector3 orgPos = m_baseTransform.anchoredPosition3D;
			SetPosition(targetObject, pos3D, pos2D, offset);
			Vector3 ret = m_baseTransform.anchoredPosition3D;
			m_baseTransform.anchoredPosition3D = orgPos;
			return ret;
		}

		/// <summary>
		/// 矢印の位置指定の本体
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="offset"></param>
		protected void SetPosition3DInternal(Vector3 pos, Vector2 offset)
		{
			//	3D座標からUI座標に変換して位置を決める
			m_baseTransform.position = pos;
			
			// Reading anchoredPosition3D after setting the world position gives this canvas's
			// local anchored space, where the offset is applied.
			pos = m_baseTransform.anchoredPosition3D;

			pos.x += offset.x;
			pos.y += offset.y;	// ここは最後

			pos.z = 0;
			m_baseTransform.anchoredPosition = pos;
		}

		/// <summary>
		/// 矢印の位置指定
		/// </summary>
		/// <param name="pos">Position.</param>
		public void SetPosition(Vector2 pos)
		{
			m_baseTransform.anchoredPosition = pos;
		}

		/// <summary>
		/// 矢印の位置指定
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="offset"></param>
		public void SetPosition(Vector3 pos, Vector2 offset) {
			SetPosition3DInternal(TutorialUIUtil.Transform3DPos2ScreenPos(pos), offset);
		}

		public void SetPosition(RectTransform targetTransform, Vector2 offset) {
			SetPosition3DInternal(TutorialUIUtil.TransformOtherCanvasPos(targetTransform, selfCanvas), offset);
		}

		public void SetPosition(Transform targetTransform, Vector2 offset) {
			SetPosition(targetTransform.position, offset);
		}

		public void SetPosition(FsmString targetObject, FsmVector3 pos3D, FsmVector2 pos2D, FsmVector2 offset) {
			// A non-empty object name wins, then a set 3D position, then the 2D position plus
			// offset. A name that finds no object leaves the cursor where it is.
			if (targetObject.IsNone || string.IsNullOrEmpty(targetObject.Value))
			{
				if (!pos3D.IsNone) {
					SetPosition(pos3D.Value, offset.Value);
				}
				else {
					SetPosition(pos2D.Value + offset.Value);
				}
			}
			else {
				var obj = GameObject.Find(targetObject.Value);
				if (obj != null) {
					// UI objects go through canvas conversion, and other objects through the
					// world-point path.
					var rt = obj.transform as RectTransform;
					if (rt != null){
						SetPosition(rt, offset.Value);
					}
					else {
						SetPosition(obj.transform, offset.Value);
					}
				}
			}
		}

		/// <summary>
		/// 矢印の回転量
		/// </summary>
		/// <param name="rot">Rot.</param>
		public void SetRotation(float rot)
		{
			m_baseTransform.localRotation = Quaternion.Euler(0, 0, rot);
		}

		/// <summary>
		/// 表示設定
		/// </summary>
		/// <param name="sw">If set to <c>true</c> sw.</param>
		public virtual void SetDisp(bool sw)
		{
			// Flags are set after activation, so they reach the now-active animator.
			gameObject.SetActive(sw);
			if(sw)
			{
				SetAnimatorInitialFlag();
			}
		}

		///<summary>
		///	気休めのAnimatorハッシュ初期化処理
		///	初期表示前に気休め程度に初期化しておく
		///	Awakeで呼ばないと効果ない。
		/// </summary>
		protected void InitializeAnimatorHash()
		{
			if(m_isInitializeHash)
			{
				return;
			}
			// The hashes live in a NonSerialized field and so are recomputed after each load; the
			// flag stops this from repeating.
			for(int i = 0; i < m_initialAnimatorSettings.Length; i++)
			{
				m_initialAnimatorSettings[i].m_hash = Animator.StringToHash(m_initialAnimatorSettings[i].m_flagName);
			}
			m_isInitializeHash = true;
		}

		/// <summary>
		/// アニメーターフラグの初期化
		/// </summary>
		protected void SetAnimatorInitialFlag()
		{
			// This relies on InitializeAnimatorHash having run; before that the hashes still hold
			// their default.
			if(m_animator == null) {
				return;
			}
			for(int i = 0; i < m_initialAnimatorSettings.Length; i++)
			{
				AnimatorFlagSetting param = m_initialAnimatorSettings[i];
				m_animator.SetBool(param.m_hash, param.m_flag);
			}
		}
		protected virtual void Awake() {
			InitializeAnimatorHash();
		}
	}
}
