/*
 * Places and animates a tutorial pointer arrow on a UI canvas. The outer base transform is set in
 * one of two ways: from a 2D anchored position whose y is scaled for the canvas by TutorialUIUtil,
 * or from a RectTransform on another canvas plus an offset. Its tween can move it between two
 * points and sets Finished when that tween's finish event fires. An inner arrow tween adds up-down
 * motion, and visibility goes through CanvasGroup alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Scramble.InGame.Model;

namespace Scramble.InGame.View
{
	public class TutorialArrowView : MonoBehaviour
	{
		// 矢印基準トランスフォーム
		[SerializeField]
		private RectTransform m_baseTransform;
		// 矢印基準移動トゥイーン
		[SerializeField]
		private YTweenPosition m_baseMoveTween;

		// 矢印本体トランスフォーム
		[SerializeField]
		private RectTransform m_arrowTransform;
		// 矢印本体移動用トゥイーン
		[SerializeField]
		private YTweenPosition m_arrowMoveTween;

		// キャンバスグループ
		[SerializeField]
		private CanvasGroup m_canvasGroup;

		// 矢印用イメージ
		[SerializeField]
		private ScrambleImage m_arrowImage;
		[SerializeField]
		private Sprite[] m_arrowSprites;

		// 移動終了フラグ
		private bool m_finished = false;
		public bool Finished {
			get { return m_finished; }
		}

		/// <summary>
		///	矢印の位置指定
		/// </summary>
		/// <param name="pos">Position.</param>
		public void SetPosition(Vector2 pos)
		{
			m_baseMoveTween.enabled = false;
			pos.y *= TutorialUIUtil.CalcYposAdjustScale(m_arrowImage.canvas);
			m_baseTransform.anchoredPosition = pos;
		}

		public void SetPosition(RectTransform targetTransform, Vector2 offset) {
			m_baseMoveTween.enabled = false;
			// The world position is set, then read back as an anchored position, so the offset is
			// added in this canvas's units; z is zeroed to keep the arrow on the canvas plane.
			Vector3 pos = TutorialUIUtil.TransformOtherCanvasPos(targetTransform, m_arrowImage.canvas);
			m_baseTransform.position = pos;

			pos = m_baseTransform.anchoredPosition3D;
			pos.x += offset.x;
			pos.y += offset.y;
			pos.z = 0;
			m_baseTransform.anchoredPosition = pos;

		}

		/// <summary>
		/// 矢印の移動設定
		/// </summary>
		/// <param name="from">移動元</param>
		/// <param name="to">移動先</param>
		/// <param name="time">時間(秒)</param>
		/// <param name="loopType">loopType</param>
		public void SetMove(Vector2 from, Vector2 to, float time, YTween.LoopType loopType)
		{
			// Both endpoints get the same y scaling as SetPosition(Vector2), so 2D inputs follow
			// one convention; x is used as given.
			float scale = TutorialUIUtil.CalcYposAdjustScale(m_arrowImage.canvas);
			from.y *= scale;
			to.y *= scale;

			m_baseTransform.anchoredPosition = from;

			m_baseMoveTween.From = from;
			m_baseMoveTween.To = to;
			m_baseMoveTween.duration = time;
			m_baseMoveTween.LoopTypeEnum = loopType;
			// Clearing listeners first keeps repeated calls from stacking finish handlers, and
			// Finished stays false until this tween ends.
			m_baseMoveTween.FinishEvent.RemoveAllListeners();

			m_finished = false;
			m_baseMoveTween.FinishEvent.AddListener(()=>{
				m_finished = true;
			});
			m_baseMoveTween.enabled = true;
			m_baseMoveTween.StopTween();
			m_baseMoveTween.ResetTween();
		}

		public void SetMove(RectTransform targetTransform, Vector2 offset, Vector2 to, bool relative, float time, YTween.LoopType loopType) {
			Vector3 pos = TutorialUIUtil.TransformOtherCanvasPos(targetTransform, m_arrowImage.canvas);
			m_baseTransform.position = pos;

			pos = m_baseTransform.anchoredPosition3D;
			pos.x += offset.x;
			pos.y += offset.y;
			pos.z = 0;

			// With relative set, to is an offset from the computed start, so a start of (100, 50)
			// with to (0, 30) ends at (100, 80); otherwise to is an absolute anchored position. No
			// y scaling is applied in this overload.
			if(relative) {
				to.x = pos.x + to.x;
				to.y = pos.y + to.y;
			}

			m_baseTransform.anchoredPosition = pos;
			m_baseMoveTween.From = pos;
			m_baseMoveTween.To = to;
			m_baseMoveTween.duration = time;
			m_baseMoveTween.LoopTypeEnum = loopType;
			m_baseMoveTween.FinishEvent.RemoveAllListeners();


			m_finished = false;
			m_baseMoveTween.FinishEvent.AddListener(()=>{
				m_finished = true;
			});
			m_baseMoveTween.enabled = true;
			m_baseMoveTween.StopTween();
			m_baseMoveTween.ResetTween();
		}

		public void SetImageSprite(int type) {
			if(m_arrowSprites == null) {
				return;
			}
			// Out-of-range types clamp to the ends: with three sprites, -1 gives index 0 and 9
			// gives index 2.
			type = Mathf.Clamp(type, 0, m_arrowSprites.Length-1);
			m_arrowImage.sprite = m_arrowSprites[type];
		}

		/// <summary>
		/// 矢印の回転量
		/// </summary>
		/// <param name="rot">Rot.</param>
		public void SetRotation(float rot) {
			m_baseTransform.localRotation = Quaternion.Euler(0, 0, rot);
		}

		public void SetUpDown(bool sw) {
			m_arrowMoveTween.enabled = sw;
			m_arrowMoveTween.StopTween();
			if(sw) {
				m_arrowMoveTween.ResetTween();
			}
		}

		public void SetDisp(bool sw) {
			if(sw) {
				m_canvasGroup.alpha = 1;
			}
			else {
				m_canvasGroup.alpha = 0;
				// Hiding removes the finish handler and disables both tweens, so Finished keeps
				// its last value until the next SetMove.
				m_baseMoveTween.FinishEvent.RemoveAllListeners();
				m_arrowMoveTween.enabled = false;
				m_baseMoveTween.enabled = false;
			}
		}

	}
}
