/*
 * Static helpers for placing tutorial UI: a scale factor for canvases narrower than a base aspect,
 * conversion of a UI element's world position from its own canvas onto another canvas, and
 * projection of a 3D point to screen pixels. Each returns a neutral value (1 or zero) when a
 * needed object is missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View {
	public static class TutorialUIUtil {

		// 基準解像度アスペクト比(幅:高さに対し高さを1としたときの幅のアスペクト値)
		private const float BaseAspect = 0.5633803f;

		/// <summary>
		/// 指定Canvasにて、指示UIのオフセットに対する比率を算出します
		/// </summary>
		/// <returns>The cal yos adjust scale.</returns>
		/// <param name="currentCanvas">Current canvas.</param>
		public static float CalcYposAdjustScale(Canvas currentCanvas)
		{
			//デフォルト戻り値は1
			float result = 1.0f;
			if(currentCanvas == null)
			{
				//読み込めない場合処理を行わない
				return result;
			}
			//唯一のRectTransformのアスペクト値を算出
			RectTransform rectTrans      = currentCanvas.transform as RectTransform;
			Vector2       vec            = rectTrans.sizeDelta;
			// Width over height. For example, a 1080x2400 canvas gives 0.45, which is below
			// BaseAspect, so the result is about 0.5634 / 0.45 ≈ 1.25. Wider canvases keep 1.
			float         canvasApect    = vec.x / vec.y;

			//基準Aspectとのサイズ比較を行う
			if(BaseAspect > canvasApect)
			{
				//幅基準UI配置補正
				result = BaseAspect / canvasApect;
			}
			else
			{
				//高さ基準UI配置補正
				result = 1.0f;
			}
			return result;
		}

		/// <summary>
		/// RectTransform(UIPos)から指定Canvasに対する位置情報算出を行います
		/// 		https://teratail.com/questions/24150
		/// </summary>
		/// <returns>The other canvas position.</returns>
		/// <param name="transform">Transform.</param>
		/// <param name="targetCanvas">Target canvas.</param>
		public static Vector3 TransformOtherCanvasPos(RectTransform transform, Canvas targetCanvas)
		{
			if (transform == null || targetCanvas == null) {
				return Vector3.zero;
			}
			// 別のCanvas上にいるものを取得（他Canvasがない場合Null）
			Canvas otherCanvas = transform.GetComponentInParent<Canvas> ();
			// GetComponentInParent starts at the transform itself, so a transform under no canvas
			// gives zero.
			if (otherCanvas == null) {
				return Vector3.zero;
			}
			// 他のCanvas上での相対位置を求める
			var relativePosition = transform.position;
			// Removes the source canvas origin and scale, then reapplies the target canvas scale
			// and origin. Only x and y are rescaled.
			relativePosition -= otherCanvas.transform.position;
			relativePosition.x /= otherCanvas.transform.lossyScale.x;
			relativePosition.y /= otherCanvas.transform.lossyScale.y;
			// 対象となるCanvas上での相対位置を求める
			relativePosition.x *= targetCanvas.transform.lossyScale.x;
			relativePosition.y *= targetCanvas.transform.lossyScale.y;
			relativePosition += targetCanvas.transform.position;
			relativePosition.z = 0.0f;
			return relativePosition;
		}

		/// <summary>
		/// 3Dワールド座標からスクリーン座標へ変換を行います
		/// </summary>
		/// <returns>The D position to screen position.</returns>
		/// <param name="pos">Position.</param>
		public static Vector3 Transform3DPos2ScreenPos(Vector3 pos)
		{
			//カメラ情報を取得
			var cameraRoot = GameObject.Find ("Stage_actors/cam_player_side/main_cam_root/MainCamera");
			// The camera is found by a fixed hierarchy path. If that object or its Camera is
			// absent, the result is zero.
			if (cameraRoot == null) {
				return Vector3.zero;
			}
			Camera cam = cameraRoot.GetComponent<Camera> ();
			if (cam == null) {
				return Vector3.zero;
			}
			// スクリーン座標へ変換
			pos = cam.WorldToScreenPoint (pos);
			// The depth is dropped, so only pixel x and y remain.
			pos.z = 0f;
			return pos;
		}
	}

}
