/*
 * Runs an action after the next click: Tap clears the click flag and starts a coroutine. The
 * coroutine checks the flag once per frame and calls the action once OnPointerClick has set it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Scramble
{
    public class InputDisplay : MonoBehaviour 
    {
        private bool m_isClick;

        private GameObject m_cachedGameObject;

        private Transform m_cachedTransform;

        public GameObject cachedGameObject
        {
            get
            {
                if (m_cachedGameObject == null)
                {
                    m_cachedGameObject = this.gameObject;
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
                    m_cachedTransform = this.transform;
                }

                return m_cachedTransform;
            }
        }

        private void Awake()
        {
            m_cachedGameObject = this.gameObject;
            m_cachedTransform = this.transform;
        }

        private void Start()
        {
        }

        /// <summary>
        /// Checks once per frame, so the action runs on the first frame that sees the flag set.
        /// </summary>
        private IEnumerator WaitTap(Action action)
        {
            while (!m_isClick)
            {
                yield return null;
            }

            action();
        }

        /// <summary>
        /// Clearing first ignores earlier clicks. All coroutines share one flag, so one click
        /// releases every pending Tap. StartCoroutine needs this object to be active.
        /// </summary>
        public void Tap(Action action)
        {
            m_isClick = false;
            StartCoroutine(WaitTap(action));
        }

        public void OnPointerClick()
        {
            m_isClick = true;
        }
    }
}
