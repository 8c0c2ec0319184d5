/*
 * For each configured entry, instantiates the target under that entry's parent, records it in
 * cachedObjects and fires that entry's event. onCompleted fires once after all entries. With
 * m_exchangeParentObject each parent is replaced in the hierarchy by its instance and destroyed.
 * Repeated calls append to cachedObjects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Scramble.Game.Common {
    public class InstanceObjectList : MonoBehaviour
    {
        [SerializeField]
        private bool m_instanceOnAwake = true;
        [SerializeField]
        private List<InstanceData> m_targets = null;
        [SerializeField]
        private bool m_instantiateInWorldSpace = false;
        /// <summary>
        /// 親のポジションに置き換える場合はtrue
        /// </summary>
        [SerializeField]
        private bool m_exchangeParentObject = false;

        public List<GameObject> cachedObjects { get; private set; }

        [Serializable]
        public class InstanceObjectEvent : UnityEvent<GameObject> { }
        [Serializable]
        public struct InstanceData
        {
            public GameObject target;
            public Transform parent;
            public InstanceObjectEvent onInstance;
        }
        
        public UnityEvent onCompleted;

        //===================================================================
        private void Awake()
        {
            if (m_instanceOnAwake)
            {
                Instantiate();
            }
        }

        //-------------------------------------------------------------------

        [ContextMenu("Instantiate")]
        public void Instantiate()
        {
            if (cachedObjects == null) {
                cachedObjects = new List<GameObject>();
            }

            foreach (var target in m_targets) {
                GameObject instanceTarget = target.target;
                Transform instanceParent = target.parent;
                GameObject instance = (GameObject)Instantiate(instanceTarget, instanceParent, m_instantiateInWorldSpace);

                cachedObjects.Add(instance);

                if (m_exchangeParentObject) {
                    instance.transform.SetParent(instanceParent.parent);
                    instance.transform.SetSiblingIndex(instanceParent.transform.GetSiblingIndex());

                    Destroy(instanceParent.gameObject);
                }

                // The per-entry event fires after any parent swap, so listeners see the instance
                // in its final place.
                target.onInstance.Invoke(instance);
            }

            onCompleted.Invoke();
        }

        [ContextMenu("Delete")]
        public void Delete()
        {
            foreach (var instance in cachedObjects)
            {
                // Unity's bool conversion is false for objects already destroyed elsewhere, and
                // those are skipped.
                if (!(bool)instance)
                {
                    continue;
                }                
                DestroyImmediate(instance);
            }

            // Destroyed objects compare equal to null under Unity's equality, so this drops every
            // entry destroyed here or earlier.
            cachedObjects.RemoveAll((item) => item == null);
        }
    }
}
