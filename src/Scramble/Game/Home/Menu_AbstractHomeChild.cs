/*
 * Base class for menus shown under the home screen. It caches its GameObject and Transform, and
 * looks up an InOutAnimation on the same object when none is assigned. Open and Close are
 * coroutines that play the animation and wait until it stops before updating isClose. Derived
 * classes that override Awake need to call the base version, or the animation lookup and caching
 * are skipped. Closing changes only the flag: the object is not deactivated.
 */
using System.Collections;
using UnityEngine;

namespace Scramble.Game.Home
{
    /// <summary>
    /// ホーム配下のメニューの基底
    /// </summary>
    public class Menu_AbstractHomeChild : MonoBehaviour
    {
        /// <summary>開閉アニメーション</summary>
        [SerializeField]
        protected InOutAnimation m_inoutAnimation;

        private GameObject m_cachedGameObject;
        private Transform m_cachedTransform;

        /// <summary>閉じているか</summary>
        public bool isClose { get; set; }

        public GameObject cachedGameObject
        {
            get
            {
                // Filled lazily, so the property still works if it is read before Awake runs.
                if (m_cachedGameObject == null)
                {
                    m_cachedGameObject = gameObject;
                }
                return m_cachedGameObject;
            }
        }

        public Transform cachedTransform
        {
            get
            {
                if (m_cachedTransform == null)
                {
                    m_cachedTransform = transform;
                }
                return m_cachedTransform;
            }
        }

        protected virtual void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedTransform = transform;

            if (m_inoutAnimation == null)
            {
                // Used only when no animation is assigned in the inspector.
                m_inoutAnimation = GetComponent<InOutAnimation>();
            }
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// 開く
        /// </summary>
        public virtual IEnumerator Open()
        {
            // The object is activated first so the in-animation can play on a menu that was
            // hidden.
            cachedGameObject.SetActive(true);
            m_inoutAnimation.Open();

            while (m_inoutAnimation.IsPlaying())
            {
                yield return null;
            }

            // isClose becomes false only after the animation has finished.
            isClose = false;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public virtual IEnumerator Close(bool forceClose = true)
        {
            m_inoutAnimation.Close();
            // One frame is yielded before polling, so Close always takes at least a frame even
            // when the animation reports that it is not playing.
            yield return null;

            while (m_inoutAnimation.IsPlaying())
            {
                yield return null;
            }

            // Only the flag is set here, and the GameObject stays active.
            isClose = true;
        }
    }
}
