/*
 * Shows the rewards of an opened chest in its own view. Setup activates the view, binds the close
 * button to the given callback and creates one icon for each reward read from the stamina box open
 * data in the server pool, parenting each under the anchor.
 */
using Scramble.Game.Common;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using Scramble.Game.Master;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.Game.Result
{
    /// <summary>
    /// 宝箱報酬専用画面
    /// </summary>
    public class MenuParts_ResultTreasureChestReward : MonoBehaviour
    {
        /// <summary>宝箱報酬を配置するアンカー</summary>
        [SerializeField] Transform m_anchor;

        /// <summary>宝箱報酬プレハブ</summary>
        [SerializeField] GameObject m_treasurePrefab;

        /// <summary>閉じるボタン</summary>
        [SerializeField] MenuParts_ButtonSwitch m_closeBtn;

        /// <summary>報酬オブジェクト</summary>
        List<GameObject> m_tresures;

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="callback"></param>
        public void Setup(Action callback)
        {
            gameObject.SetActive(true);
            m_closeBtn.SetOnListener(()=>callback());
            ServerDataPool sPool = ServerDataPool.Instance;
            TreasureBoxData[] treasures = sPool.GetList(ServerDataPool.eDataType.RewardStaminaBoxOpenData).GetDataAll<TreasureBoxData>();
            SetupTreasures(treasures);
        }

        /// <summary>
        /// 宝箱報酬を登録する
        /// </summary>
        /// <param name="datas">宝箱報酬情報</param>
        void SetupTreasures(TreasureBoxData[] datas)
        {
            // Each call starts a new list and adds one prefab clone per reward, in data order. An
            // empty array creates none.
            m_tresures = new List<GameObject>();
            foreach(TreasureBoxData data in datas)
            {
                GameObject go = MonoBehaviour.Instantiate(m_treasurePrefab);
                // The prefab must carry a MenuParts_ItemIcon. It is filled from the reward data
                // before it is parented.
                MenuParts_ItemIcon icon = go.GetComponent<MenuParts_ItemIcon>();
                icon.SetupIconWithTreasureBoxData(data);
                UGUIUtil.BindTransform(m_anchor, go.transform);
                m_tresures.Add(go);
            }
        }
    }
}
