/*
 * Drives a popup through an Animator. Open or Close sets the "open" or "close" trigger, plus
 * "skip" when asked, shows the raycast blocker and turns off the shared back-button flag. Opened
 * or Closed then finish the transition: they raise the matching event, update isOpened, hide the
 * blocker, restore the back-button flag and clear leftover triggers. Closed also deactivates the
 * GameObject, so Open reactivates it before animating.
 */
namespace Scramble.Game.Common
{
    using UnityEngine;
    using UnityEngine.UI;

    public class PopupRoot : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_popupParent;

        [SerializeField]
        private Animator m_animator;

        [SerializeField]
        private Button m_bgButton;

        [SerializeField]
        private bool m_isEnabledBgButton;

        [SerializeField]
        private GameObject m_RaycastBlocker;

        /// <summary>
        /// Write-only switch for the optional blocker object; with no blocker assigned, setting it
        /// does nothing.
        /// </summary>
        private bool RaycastBlock { set { if (m_RaycastBlocker != null) m_RaycastBlocker.SetActive(value); } }

        private GameObject m_cachedGameObject;

        private Transform m_cachedTransform;

        public bool isOpened { get; private set; }

        public bool isBuilded { get; private set; }

        public GameObject cachedGameObject { get { if (m_cachedGameObject == null) m_cachedGameObject = gameObject; return m_cachedGameObject; } }

        public Transform cachedTransform { get { if (m_cachedTransform == null) m_cachedTransform = transform; return m_cachedTransform; } }

        public UnityEngine.Events.UnityEvent onOpened;
        public UnityEngine.Events.UnityEvent onClosed;

        protected virtual void Awake()
        {
            // The background button is clickable only when m_isEnabledBgButton is set in the
            // inspector.
            this.m_bgButton.interactable = this.m_isEnabledBgButton;
            m_cachedGameObject = this.gameObject;
            m_cachedTransform = this.transform;
            // Replaces any inspector-assigned animator with the one on this same GameObject.
            this.m_animator = this.GetComponent<Animator>();
        }

        protected virtual void Start()
        {
        }

        public void Opened()
        {
            this.onOpened.Invoke();
            this.isOpened = true;
            RaycastBlock = false;

            BackEventListenerComponent.isBackButtonEnabled = true;

            ResetTrigger();
        }

        public void Closed()
        {
            this.onClosed.Invoke();
            this.isOpened = false;

            ResetTrigger();
            RaycastBlock = false;

            BackEventListenerComponent.isBackButtonEnabled = true;

            this.cachedGameObject.SetActive(false);
        }

        /// <summary>
        /// Animator triggers stay set until a transition consumes them, so both are cleared to keep
        /// a stale "open" or "close" from replaying a transition later.
        /// </summary>
        private void ResetTrigger()
        {
            this.m_animator.ResetTrigger("open");
            this.m_animator.ResetTrigger("close");
        }

        public virtual void Open(bool skip = false)
        {
            this.cachedGameObject.SetActive(true);

            if (skip) this.m_animator.SetTrigger("skip");
            this.m_animator.SetTrigger("open");

            RaycastBlock = true;

            BackEventListenerComponent.isBackButtonEnabled = false;
        }

        public virtual void Close(bool skip = false)
        {
            if (skip) this.m_animator.SetTrigger("skip");
            this.m_animator.SetTrigger("close");

            RaycastBlock = true;

            BackEventListenerComponent.isBackButtonEnabled = false;

        }
    }
}
