/*
 * Keeps a fixed pool of row objects cloned from a template under an anchor, sized by the
 * "gift_box_per_page" constant. Setup builds the pool, and SetActiveList shows the first N rows.
 * Clear hides every row, GetActiveList returns the rows that are currently shown, and RemoveList
 * destroys them.
 */
using System.Collections.Generic;
using UnityEngine;

using Scramble.Lib.Api;
using Scramble.Lib.Util;

namespace Scramble.Game.Home
{
    public class MenuParts_GiftTrophy_List : MonoBehaviour
    {
        [SerializeField]
        private Transform m_anchor;
        [SerializeField]
        private GameObject m_list;

        private List<GameObject> m_lists;

        /// <summary>
        /// Looks up and parses the constant on every access, including each check of Setup's loop
        /// condition.
        /// </summary>
        private int m_maxList
        {
            get
            {
                ServerDataPool pool = ServerDataPool.Instance;

                Master.ConstantMasterList constantList = pool.GetList(ServerDataPool.eDataType.ConstantMasterData) as Master.ConstantMasterList;

                Master.ConstantMasterData constant = constantList.Search("gift_box_per_page") as Master.ConstantMasterData;

                return int.Parse(constant.value);
            }
        }

        public void Setup()
        {
            // Replaces the list without destroying any rows created by an earlier call.
            m_lists = new List<GameObject>();

            for (int i = 0; i < m_maxList; ++i)
            {
                GameObject obj = GameObject.Instantiate(m_list);

                UGUIUtil.BindTransform(m_anchor, obj.transform);

                m_lists.Add(obj);
            }
        }

        public void SetActiveList(int dataLength)
        {
            for (int i = 0; i < m_lists.Count; ++i)
            {
                // With 10 rows and dataLength 4, rows 0 to 3 are shown and rows 4 to 9 hidden. A
                // dataLength above the pool size shows every row.
                if (i < dataLength)
                {
                    m_lists[i].SetActive(true);
                }
                else
                {
                    m_lists[i].SetActive(false);
                }
            }
        }

        public void Clear()
        {
            for (int i = 0; i < m_lists.Count; ++i)
            {
                m_lists[i].SetActive(false);
            }
        }

        public void RemoveList()
        {
            for (int i = 0; i < m_lists.Count; ++i)
            {
                // The destroyed references stay in m_lists, so Setup must run again before the
                // other methods are used.
                GameObject.DestroyImmediate(m_lists[i]);
            }
        }

        public GameObject[] GetActiveList()
        {
            List<GameObject> list = new List<GameObject>();

            for (int i = 0; i < m_lists.Count; ++i)
            {
                if (m_lists[i].GetActive())
                {
                    list.Add(m_lists[i]);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Counts only the rows that are shown, not the size of the pool.
        /// </summary>
        public int GetListLength()
        {
            return GetActiveList().Length;
        }
    }
}
