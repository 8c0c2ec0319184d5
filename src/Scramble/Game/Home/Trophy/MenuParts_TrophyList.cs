/*
 * Manages a pool of list row objects: a fixed set placed in the scene plus extra copies
 * instantiated from a template. The copies are added until the pool reaches
 * TrophyUserData.GetMaxList(). Setup must run first because it creates the lists that the other
 * methods read. SetActiveList then shows the first N rows, and GetActiveList returns them.
 * RemoveList hides the scene rows and destroys the created copies.
 */
namespace Scramble.Game.Home.Trophy
{
    using Scramble.Game.Master;
    using Scramble.Lib.Util;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class MenuParts_TrophyList : MonoBehaviour
    {
        [SerializeField]
        private Transform m_anchor;
        [SerializeField]
        private GameObject m_list;
        [SerializeField]
        private GameObject[] m_baseList;
        private int m_listLength;
        private List<GameObject> m_createList;
        private List<GameObject> m_allList;

        /// <summary>
        /// Returns the leading rows up to m_listLength, or fewer if the pool holds fewer rows.
        /// </summary>
        public UnityEngine.GameObject[] GetActiveList()
        {
            List<GameObject> list = new List<GameObject>();
            for (int i = 0; i < this.m_allList.Count; i++)
            {
                if (i < this.m_listLength)
                {
                    list.Add(this.m_allList[i]);
                    continue;
                }
                break;
            }
            return list.ToArray();
        }

        public int GetListLength()
        {
            return this.m_listLength;
        }

        /// <summary>
        /// Neither m_createList nor m_allList is cleared here, so they still hold the destroyed
        /// copies until Setup rebuilds both lists.
        /// </summary>
        public void RemoveList()
        {
            for (int i = 0; i < this.m_baseList.Length; i++)
            {
                this.m_baseList[i].SetActive(false);
            }
            for (int j = 0; j < this.m_createList.Count; j++)
            {
                UnityEngine.Object.DestroyImmediate(this.m_createList[j]);
            }
        }

        public void Setup()
        {
            this.m_createList = new List<GameObject>();
            this.m_allList = new List<GameObject>();
            // Scene rows come first, so indexes line up with the order used by SetActiveList.
            this.m_allList.AddRange(this.m_baseList);
            int maxList = TrophyUserData.GetMaxList();
            this.m_listLength = maxList;
            // For example, a maximum of 12 with 5 scene rows instantiates 7 copies. A maximum at
            // or below the scene row count creates none.
            int addCount = maxList - this.m_baseList.Length;
            if (addCount > 0)
            {
                for (int i = 0; i < addCount; i++)
                {
                    GameObject item = UnityEngine.Object.Instantiate<GameObject>(this.m_list);
                    UGUIUtil.BindTransform(this.m_anchor, item.transform);
                    this.m_createList.Add(item);
                }
                this.m_allList.AddRange(this.m_createList);
            }
        }

        public void SetActiveList(int dataLength)
        {
            // For example, dataLength 3 shows rows 0 to 2 and hides the rest.
            this.m_listLength = dataLength;
            for (int i = 0; i < this.m_allList.Count; i++)
            {
                this.m_allList[i].SetActive(i < dataLength);
            }
        }
    }
}
