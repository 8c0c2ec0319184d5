/*
 * Static helpers that map the current pointer position into the footer and field views. Init
 * stores the cameras and canvas once and derives the scale factors. After that, raycasts find a
 * footer card or a field point, and field positions can be projected into canvas coordinates.
 */
namespace Scramble.InGame.Model
{
	using Scramble.InGame.View;

	using UnityEngine;

	using PRIVAVO.Unity.FixedPoint;

	public class InputChecker
	{
		private static Camera m_footerCamera;
		private static Camera m_fieldCamera;
		private static RectTransform m_uiCanvasTransform;
		private static UnityEngine.UI.CanvasScaler	m_uiCanvasScaler;

		private static float m_distanceCameraToCanvas;
		private static float m_footerCardPosZ = 300f;
		private static float m_footerDragRatio;
		public static float footerDragRatio { get { return m_footerDragRatio; } }
		private static float m_heightRate;
		public static float heightRate { get { return m_heightRate; } }

		public static void Init(Camera footerCam, Camera fieldCam, RectTransform canvasTransform)
		{
			// Later calls are ignored while the stored footer camera still exists.
			if (m_footerCamera)
				return;

			m_footerCamera = footerCam;
			m_fieldCamera = fieldCam;
			m_uiCanvasTransform = canvasTransform;
			m_uiCanvasScaler = m_uiCanvasTransform.GetComponent<UnityEngine.UI.CanvasScaler>();
			// Canvas reference height per screen pixel: a 1920 reference on a 1080-pixel screen
			// gives about 1.78.
			m_heightRate = m_uiCanvasScaler.referenceResolution.y / Screen.height;

			float dCamHalfRad = m_footerCamera.fieldOfView * 0.5f / 180.0f * Mathf.PI;
			float canvasHeight = m_uiCanvasScaler.referenceResolution.y;
			// Distance at which a canvas of the reference height fills the footer camera's
			// vertical field of view. A 60 degree view and a height of 1920 give 960 / tan 30
			// degrees, about 1663.
			m_distanceCameraToCanvas = canvasHeight * 0.5f / Mathf.Tan(dCamHalfRad);

			// Scale of a point 300 units behind that plane. With the distance above, (1663 + 300)
			// / 1663 is about 1.18.
			m_footerDragRatio = (m_distanceCameraToCanvas + m_footerCardPosZ)/ m_distanceCameraToCanvas;
		}

		public static Vector3 GetTouchPositionOffset(Vector3 offset)
		{
			Vector3 vec = Input.mousePosition + offset;
			return vec;
		}

		public static Vector3 GetTouchPosition()
		{
			return GetTouchPositionOffset(Vector3.zero);
		}


		public static FooterCardViewBase GetRaycastHitOnFooterItem()
		{
			var touchPos = GetTouchPositionOffset(Vector3.zero);

			Camera cam = m_footerCamera;
			Ray ray = cam.ScreenPointToRay(touchPos);
			const float RAY_DISTANCE = 13200f;
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, RAY_DISTANCE, 32)) {
				//hitオブジェクトはカードルートオブジェクトに付いている「位置確定用オブジェクト」なのでカードへ変換
				if (hit.transform.name.Contains("card_pos_") || hit.transform.name.Contains("us_root")) {
					var card = hit.transform.gameObject.GetComponentInChildren<FooterCardViewBase>();
					return card;
				}
			}

			return null;
		}


		public static F32Vector3 GetRaycastHitOnFieldPos(Vector3 offset = default(Vector3))
		{
			var touchPos = GetTouchPositionOffset(offset);

			Camera cam = m_fieldCamera;
			Ray ray = cam.ScreenPointToRay(touchPos);
			const float RAY_DISTANCE = 13200f;
			RaycastHit hit;
			// A miss returns the fixed point (10000, 0, 0) instead of a failure flag.
			if (Physics.Raycast(ray.origin, ray.direction, out hit, RAY_DISTANCE)) {
				return new F32Vector3(hit.point);
			}
			else {
				return new F32Vector3(10000f, 0f, 0f);
			}
		}

		public static F32Vector3 GetOffsetedRaycastHitOnFieldPos()
		{
			// Samples the field 50 pixels above the pointer.
			Vector3 padOffset = new Vector3(0f, 50f, 0f);
			return GetRaycastHitOnFieldPos(padOffset);
		}

		public static Vector2 Cast3dPositionToUIView(Vector3 targetFieldPos)
		{
			var outVec = Vector2.zero;

			// World point to screen through the field camera, then screen to a local point in the
			// canvas rect through the footer camera.
			Vector2 targetScreenPos = RectTransformUtility.WorldToScreenPoint(m_fieldCamera, targetFieldPos);
			RectTransformUtility.ScreenPointToLocalPointInRectangle(m_uiCanvasTransform, targetScreenPos, m_footerCamera, out outVec);
			return outVec;
		}


		public static bool CastTutorialSpawnPos(GameObject colliderObject, Vector3 spawnPos)
		{
			BoxCollider col = colliderObject.GetComponent<BoxCollider>();
			Vector3 targetPos = spawnPos;
			// Casts straight down from height 1000 against this box collider alone, so the result
			// says whether the x and z of spawnPos lie over the box.
			targetPos.y = 1000f;

			Ray ray = new Ray(targetPos, Vector3.down);
			RaycastHit hitInfo;
			bool isHit = col.Raycast(ray, out hitInfo, float.MaxValue);

			return isHit;
		}
	}
}
