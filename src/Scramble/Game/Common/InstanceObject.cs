/*
 * Instantiates a configured prefab under a given parent and keeps the result in cachedObject. This
 * happens on Awake when m_instanceOnAwake is set, or from the inspector context menu. With
 * m_exchangeParentObject the new object takes the parent's place in the hierarchy and the parent
 * is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Scramble.Game.Common
{
    public class InstanceObject : MonoBehaviour
	{
        [SerializeField]
        private bool m_instanceOnAwake = true;
        [SerializeField]
        private GameObject m_target = null;
        [SerializeField]
        private Transform m_parent = null;
        [SerializeField]
        private bool m_instantiateInWorldSpace = false;
        /// <summary>
        /// 親のポジションに置き換える場合はtrue
        /// </summary>
        [SerializeField]
        private bool m_exchangeParentObject = false;

        public GameObject cachedObject { get; private set; }

        [Serializable]
        public class InstanceObjectEvent : UnityEvent<GameObject> {}
        public InstanceObjectEvent onInstance;

		//===================================================================
		void Awake()
		{
            if (m_instanceOnAwake)
			{
				Instantiate();
			}
        }

		void Start()
		{
        }

		//-------------------------------------------------------------------

        [ContextMenu("Instantiate")]
        public void Instantiate()
        {
            // The three-argument call resolves to Unity's Object.Instantiate, not to this
            // parameterless method.
            cachedObject = (GameObject)Instantiate(m_target, m_parent, m_instantiateInWorldSpace);
            // Listeners run before any parent swap, so they see the object still under m_parent.
            onInstance.Invoke(cachedObject);

            if (m_exchangeParentObject) {
                cachedObject.transform.SetParent(m_parent.parent);
                // Taking the parent's sibling index keeps the object in the same slot among its
                // new siblings.
                cachedObject.transform.SetSiblingIndex(m_parent.transform.GetSiblingIndex());

                Destroy(m_parent.gameObject);
            }
        }
        public T Instatiate<T>() where T : MonoBehaviour
        {
            Instantiate();
            return cachedObject.GetComponent<T>();
        }

        [ContextMenu("Delete")]
        public void Delete()
        {
            if (!cachedObject) {
                return;
            }

            DestroyImmediate(cachedObject);
        }
    }
}
