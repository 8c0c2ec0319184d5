/*
 * Splash component whose Play raises onFinished at once, within the same call, with no animation
 * step between. An Animation component is required on the GameObject.
 */
namespace Scramble.Game.Common
{
    using UnityEngine;

    [RequireComponent(typeof(UnityEngine.Animation))]
    public class SplashImage : MonoBehaviour
    {
        private GameObject m_cachedGameObject;

        private Transform m_cachedTransform;

        public GameObject cachedGameObject { get { if (m_cachedGameObject == null) m_cachedGameObject = gameObject; return m_cachedGameObject; } }

        public Transform cachedTransform { get { if (m_cachedTransform == null) m_cachedTransform = transform; return m_cachedTransform; } }

        /// <summary>
        /// Created inline, so listeners can be added from code even when none were assigned in the
        /// inspector.
        /// </summary>
        public UnityEngine.Events.UnityEvent onFinished = new UnityEngine.Events.UnityEvent();

        private void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedTransform = transform;
        }

        private void Start()
        {
        }

        public void Play()
        {
            OnFinished();
        }

        private void OnFinished()
        {
            this.onFinished.Invoke();
        }
    }
}
