// Stands in for UnityEngine.Camera: renders nothing; converts points between world, viewport and screen with its projection.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Cameras = new List<Camera>();

        public Camera() { s_Cameras.Add(this); }

        public static Camera[] allCameras
        {
            get
            {
                s_Cameras.RemoveAll(c => c == null);
                return s_Cameras.Where(c => c.isActiveAndEnabled).ToArray();
            }
        }

        public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); } }

        /// <summary>
        /// Projection here is always perspective over the full screen with this fixed near plane;
        /// Unity's orthographic mode, viewport rect and settable nearClipPlane have no counterpart.
        /// </summary>
        const float NearClipPlane = 0.3f;

        public float fieldOfView { get; set; } = 60f;

        float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // Half the height of the perspective view at distance z in front of the camera.
        float HalfHeight(float z) { return z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = transform.InverseTransformPoint(position);
            float h = HalfHeight(l.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(0.5f + l.x / (2f * h * aspect), 0.5f + l.y / (2f * h), l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            return transform.TransformPoint(new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z); }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(Screen.width > 0 ? position.x / Screen.width : 0f, Screen.height > 0 ? position.y / Screen.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }
}
