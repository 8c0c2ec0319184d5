/*
 * Lists reward icons under one anchor in two modes: reward master entries sharing one clear flag,
 * or treasure entries that may be merged into groups. Both Setup overloads first destroy the icons
 * from the previous call and start a new list. Each hides the whole object when there is nothing
 * to show.
 */
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using System.Collections.Generic;
using System.Linq;

namespace Scramble.Game.World.Common.Detail
{
    public class MenuParts_QuestDetailReward : MonoBehaviour
    {
        [SerializeField] Transform m_anchor;
        [SerializeField] GameObject m_itemPrefab;
        [SerializeField] GameObject m_treasureItemPrefab;
        [SerializeField] GameObject m_clearObj;
        [SerializeField] GameObject m_titleObj;

        /// <summary>
        /// Icons created by the last Setup call. It is null until the first call, and ResetItem
        /// reads it before it is replaced.
        /// </summary>
        List<GameObject> m_item;


        /// <summary>
        /// Null or empty input hides this object and its title and leaves the clear mark alone.
        /// Otherwise every reward gets an icon carrying isClear, and the clear mark follows the
        /// same flag.
        /// </summary>
        public void Setup(RewardMasterData[] datas, bool isClear)
        {
            ResetItem();
            m_item = new List<GameObject>();
            
            if (datas == null || datas.Length == 0)
            {
                gameObject.SetActive(false);

                m_titleObj.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            m_titleObj.SetActive(true);

            for (int i = 0; i < datas.Length; i++)
            {
                SetItemIcon(datas[i], isClear);
            }
            m_clearObj.SetActive(isClear);
        }

        /// <summary>
        /// With isConfirm, each treasure entry gets its own icon; otherwise entries equal in type,
        /// master_id, parameter1 and parameter2 share one icon. On empty input only this object is
        /// hidden, and the title is left as it was.
        /// </summary>
        public void Setup(TreasureMasterData[] datas, bool isConfirm = false)
        {
            ResetItem();
            m_item = new List<GameObject>();

            if (datas == null || datas.Length == 0)
            {
                gameObject.SetActive(false);

                return;
            }

            gameObject.SetActive(true);

            if (isConfirm)
            {
                foreach (TreasureMasterData data in datas)
                {
                    SetItemIcon(new TreasureMasterData[] { data }, isConfirm);
                }
                return;
            }
            
            //宝箱内同一アイテム時まとめる処理
            List<TreasureMasterData> dataList = new List<TreasureMasterData>();
            dataList.AddRange(datas);
            // Each pass takes the group matching the first remaining entry (which always includes
            // that entry) and removes it, so the list shrinks every pass. For example, entries A,
            // B, A' with A' matching A give one icon for A and A' and one for B.
            while(dataList.Count != 0)
            {
                TreasureMasterData[] works = dataList.Where(item => item.type == dataList[0].type && item.master_id == dataList[0].master_id && item.parameter1 == dataList[0].parameter1 && item.parameter2 == dataList[0].parameter2).ToArray();
                SetItemIcon(works, isConfirm);
                foreach (TreasureMasterData work in works)
                {
                    dataList.Remove(work);
                }
            }
        }

        void SetItemIcon(RewardMasterData data, bool isClear)
        {
            GameObject go = Instantiate(m_itemPrefab);
            UGUIUtil.BindTransform(m_anchor, go.transform);
            m_item.Add(go);

            QuestItemIcon item = go.GetComponent<QuestItemIcon>();
            item.isClear = isClear;
            item.SetupIconWithRewardMasterData(data);
        }
        
        void SetItemIcon(TreasureMasterData[] datas, bool isConfirm)
        {
            GameObject go = Instantiate(m_treasureItemPrefab);
            UGUIUtil.BindTransform(m_anchor, go.transform);
            m_item.Add(go);

            TreasureItemIcon item = go.GetComponent<TreasureItemIcon>();
            item.Setup(datas, isConfirm);
        }
        
        /// <summary>
        /// DestroyImmediate removes the old icons at once, so they are gone before new ones are
        /// bound to the same anchor in this frame.
        /// </summary>
        void ResetItem()
        {
            if (m_item != null)
            {
                for (int i = 0; i < m_item.Count; i++)
                {
                    DestroyImmediate(m_item[i]);
                }
            }
        }
    }
}
