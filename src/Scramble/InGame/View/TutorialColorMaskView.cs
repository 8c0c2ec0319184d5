/*
 * Darkens the screen around a rectangular hole. Four tinted images, above, below, left and right
 * of the hole, are sized to fill the rest of the canvas, and a centre image covers the hole with
 * configurable raycast blocking. Each public SetColorMask overload turns its input into an
 * anchored centre in this canvas and hands it to SetColorMaskInternal, which stores the values and
 * does the layout. A separate CanvasGroup fades the whole mask through coroutines, and the mode
 * flag they share is what IsFade reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Scramble.InGame.Model;

namespace Scramble.InGame.View
{
	/// <summary>
	/// Tutorial color mask view.
	/// マスクを作ります
	/// </summary>
	public class TutorialColorMaskView : MonoBehaviour
	{
		private enum Mode {
			None,
			FadeIn,
			FadeOut,
		}

		[SerializeField]
		private ScrambleImage m_upMask;
		[SerializeField]
		private ScrambleImage m_downMask;
		[SerializeField]
		private ScrambleImage m_leftMask;
		[SerializeField]
		private ScrambleImage m_rightMask;
		[SerializeField]
		private ScrambleImage m_centerMask;
		[SerializeField]
		private Color32 m_color = new Color32(0, 0, 0, 128);
		[SerializeField]
		private CanvasGroup m_canvasGroup;

		[SerializeField]
		private CanvasGroup m_centerCanvasGroup;	// 中心部分のキャンバスグループ

		[SerializeField]
		private Vector2 m_centerPos;		// 中心位置
		[SerializeField]
		private Vector2 m_size;			// 矩形サイズ

		[SerializeField]
		private bool m_blockCenter = false; 	//	クリック出来ないようにする。

		private Mode m_currentMode = Mode.None;

		private readonly float BaseAspect = 640.0f/1136.0f;		// 基準アスペクト

		private bool m_isEnableYposScale = true;	// ｙ座標変換開始


		/// <summary>
		/// マスクを掛けちゃいますよ
		/// </summary>
		void Start()
		{
			// Start applies the inspector-set rectangle, colour and blocking with the 2D
			// convention, so a mask placed in a scene shows without any call.
			SetColorMask(m_centerPos, m_size, m_color, m_blockCenter);
		}

		/// <summary>
		///	マスク実処理
		/// </summary>
		/// <param name="centerPos">Center position.</param>
		/// <param name="size">Size.</param>
		/// <param name="color">Color.</param>
		/// <param name="blockCenter">If set to<c>true</c> block center.</param>
		private void SetColorMaskInternal(Vector2 centerPos, Vector2 size, Color32 color, bool blockCenter)
		{
			// 計算に使うので、外部使いまわし許可の場合はセーブしておく。
			m_centerPos = centerPos;
			m_size = size;
			m_color = color;
			m_blockCenter = blockCenter;

			// The canvas's sizeDelta is taken as the full screen extent; without a canvas the
			// values are still stored but nothing is laid out.
			Canvas canvas = m_upMask.canvas;
			if (canvas == null){
				return;
			}
			RectTransform scaleRt = canvas.transform as RectTransform;
			Vector2 canvasSize = scaleRt.sizeDelta;

			// Only the 2D overload turns this on; the other overloads pass a position already in
			// canvas space, where scaling would be applied twice.
			if(m_isEnableYposScale) {
				centerPos.y *= TutorialUIUtil.CalcYposAdjustScale(canvas);
			}

			// Example on a 640x1136 canvas, taking the y scale as 1, with centre (0, 100) and size
			// (200, 100): from is (-100, 50) and to is (100, 150). The top strip is then 200 wide
			// and 568-150 = 418 tall, centred at y (568+150)/2 = 359.
			Vector2 sizeHalf = size*0.5f;
			Vector2 from = new Vector2(centerPos.x-sizeHalf.x, centerPos.y-sizeHalf.y);
			Vector2 to = new Vector2(centerPos.x+sizeHalf.x, centerPos.y+sizeHalf.y);

			// The top and bottom strips span only the hole's width, while the left and right
			// strips take the full canvas height, so the corners are covered by the side strips.
			// The x comes from m_centerPos, which matches centerPos.x because only y is ever
			// scaled.
			m_upMask.rectTransform.anchoredPosition = new Vector2(m_centerPos.x, (canvasSize.y*0.5f+to.y)*0.5f);
			m_upMask.rectTransform.sizeDelta = new Vector2(to.x-from.x, (canvasSize.y*0.5f-to.y));

			m_downMask.rectTransform.anchoredPosition = new Vector2(m_centerPos.x, (canvasSize.y*-0.5f+from.y)*0.5f);
			m_downMask.rectTransform.sizeDelta = new Vector2(to.x-from.x, (from.y-canvasSize.y*-0.5f));

			m_leftMask.rectTransform.anchoredPosition = new Vector2((canvasSize.x*-0.5f+from.x)*0.5f, 0);
			m_leftMask.rectTransform.sizeDelta = new Vector2((from.x-canvasSize.x*-0.5f), canvasSize.y);

			m_rightMask.rectTransform.anchoredPosition = new Vector2((canvasSize.x*0.5f+to.x)*0.5f, 0);
			m_rightMask.rectTransform.sizeDelta = new Vector2((canvasSize.x*0.5f-to.x), canvasSize.y);

			m_centerMask.rectTransform.anchoredPosition = centerPos;
			m_centerMask.rectTransform.sizeDelta = size;
			
			// This only decides whether clicks inside the hole pass through.
			m_centerCanvasGroup.blocksRaycasts = blockCenter;

			// The centre image is never tinted, so the hole keeps its own look.
			m_upMask.color = color;
			m_downMask.color = color;
			m_leftMask.color = color;
			m_rightMask.color = color;
		}

		/// <summary>
		/// Sets the color mask.
		/// </summary>
		/// <param name="centerPos">Center position.</param>
		/// <param name="size">Size.</param>
		/// <param name="color">Color.</param>
		/// <param name="blockCenter">If set to <c>true</c> block center.</param>
		public void SetColorMask(Vector2 centerPos, Vector2 size, Color32 color, bool blockCenter) 
		{
			m_isEnableYposScale = true;
			SetColorMaskInternal(centerPos, size, color, blockCenter);
		}

		/// <summary>
		/// Sets the color mask.
		/// </summary>
		/// <param name="centerPos">Center position.</param>
		/// <param name="size">Size.</param>
		/// <param name="color">Color.</param>
		/// <param name="blockCenter">If set to <c>true</c> block center.</param>
		public void SetColorMask(Vector3 centerPos, Vector2 offset, Vector2 size, Color32 color, bool blockCenter) 
		{
			// The world point is converted by TutorialUIUtil and the offset is added before
			// placement. Setting the centre image there lets its anchoredPosition supply the
			// canvas-space centre.
			Vector3 pos = TutorialUIUtil.Transform3DPos2ScreenPos(centerPos);
			pos.x += offset.x;
			pos.y += offset.y;
			pos.z = 0;

			m_centerMask.rectTransform.position = pos;

			m_isEnableYposScale = false;		// 変換済みなので以降不要
			SetColorMaskInternal(m_centerMask.rectTransform.anchoredPosition, size, color, blockCenter);

		}

		public void SetColorMask(RectTransform targetTransform, Vector2 offset, Vector2 size, Color32 color, bool blockCenter) {
			Vector3 pos = TutorialUIUtil.TransformOtherCanvasPos(targetTransform, m_upMask.canvas);
			pos.x += offset.x;
			pos.y += offset.y;
			pos.z = 0;

			m_centerMask.rectTransform.position = pos;

			m_isEnableYposScale = false;		// 変換済みなので以降不要
			SetColorMaskInternal(m_centerMask.rectTransform.anchoredPosition, size, color, blockCenter);
		}

		/// <summary>
		/// A plain Transform is treated as a world object through its world position.
		/// </summary>
		public void SetColorMask(Transform targetTransform, Vector2 offset, Vector2 size, Color32 color, bool blockCenter) {
			SetColorMask(targetTransform.position, offset, size, color, blockCenter);
		}


		/// <summary>
		/// マスクのの色設定
		/// </summary>
		/// <param name="color">Color.</param>
		public void SetColor(Color32 color) {
			m_color = color;
			m_upMask.color = color;
			m_downMask.color = color;
			m_leftMask.color = color;
			m_rightMask.color = color;
		}

		/// <summary>
		/// Determines whether this instance is fade.
		/// </summary>
		/// <returns><c>true</c> if this instance is fade; otherwise, <c>false</c>.</returns>
		public bool IsFade() {
			return (m_currentMode != Mode.None);
		}

		/// <summary>
		/// Sets the fade in.
		/// </summary>
		/// <param name="time">Time.</param>
		public void SetFadeIn(float time) {
			// Fade-in lowers the mask's alpha, revealing the scene. A non-positive time hides the
			// mask at once and lets clicks through.
			if(time <= 0.0f) {
				m_currentMode = Mode.None;
				m_canvasGroup.alpha = 0;
				m_canvasGroup.blocksRaycasts = false;
				return;
			}
			m_currentMode = Mode.FadeIn;
			// Speed is alpha per second, so a time of 0.5 gives 2, and a fully opaque mask clears
			// after about half a second of frames.
			StartCoroutine(FadeInCoroutine(1.0f/time));
		}

		private IEnumerator FadeInCoroutine(float speed) {
			float alpha = m_canvasGroup.alpha;
			while(alpha > 0) {
				alpha -= speed * Time.deltaTime;
				m_canvasGroup.alpha = alpha;
				yield return null;
			}

			m_currentMode = Mode.None;
			m_canvasGroup.blocksRaycasts = false;
		}

		/// <summary>
		/// Sets the fade out.
		/// </summary>
		/// <param name="time">Time.</param>
		public void SetFadeOut(float time) {
			// Raycast blocking is turned on before any fade, so input under the mask is blocked
			// during the fade-out and afterwards.
			m_canvasGroup.blocksRaycasts = true;
			if(time <= 0.0f) {
				m_currentMode = Mode.None;
				m_canvasGroup.alpha = 1;
				return;
			}
			m_currentMode = Mode.FadeOut;
			StartCoroutine(FadeOutCoroutine(1.0f/time));
		}

		private IEnumerator FadeOutCoroutine(float speed) {
			float alpha = m_canvasGroup.alpha;
			while(alpha < 1) {
				alpha += speed * Time.deltaTime;
				m_canvasGroup.alpha = alpha;
				yield return null;
			}
			m_currentMode = Mode.None;
		}
	}
}
