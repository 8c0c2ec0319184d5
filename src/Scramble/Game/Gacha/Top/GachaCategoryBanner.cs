/*
 * Drives the horizontal category banner, with one page per gacha, page indicator switches and
 * prev/next buttons. Setup builds a page list and an index-to-id map, creates one switch per gacha
 * and selects index 0, which already reports the first gacha id to the callback. Whenever the page
 * area settles on a page, OnFitObject lights that page's switch, plays the flick sound and reports
 * its gacha id.
 */
using System;
using System.Collections.Generic;
using static Extensions;
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using UnityEngine;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

namespace Scramble.Game.Gacha.Top
{
    public class GachaCategoryBanner : MonoBehaviour
    {
        [SerializeField]
        private FingerChasePageArea m_fingerChaseArea;
        [SerializeField]
        private Transform m_switchAnchor;
        [SerializeField]
        private GameObject m_switchObj;
        [SerializeField]
        private UnityEngine.UI.Button m_prevBtn;
        [SerializeField]
        private UnityEngine.UI.Button m_nextBtn;

        private Action<int> m_categoryCallback;

        private List<MenuParts_BannerSwitch> m_switchList;
        private Dictionary<int, int> m_bannerDic;

        public void Setup(GachaMasterData[] datas, Action<int> categoryCallback)
        {
            // Arrows appear only with two or more gachas; with null or empty data Setup stops here
            // and keeps the previous callback and map.
            m_prevBtn.gameObject.SetActive(datas != null && 1 < datas.Length);
            m_nextBtn.gameObject.SetActive(datas != null && 1 < datas.Length);

            if (datas == null || datas.Length == 0)
            {
                return;
            }

            m_categoryCallback = categoryCallback;

            // UIにデータ登録
            m_bannerDic = new Dictionary<int, int>();
            var pageDataList = new List<FingerChasePage.PageDataBase>();
            for(var i = 0; i < datas.Length; i++)
            {
                var page = new GachaCategoryBannerParts.PageData();
                page.id = datas[i].id;

                pageDataList.Add(page);

                // Keys are page indices from 0 to n-1 and values are gacha ids, so a fitted page
                // can be turned back into an id.
                m_bannerDic.Add(i, datas[i].id);
            }

            m_fingerChaseArea.SetupList(pageDataList, m_fingerChaseArea.transform, 0);
            m_fingerChaseArea.SetOnChaseFitObjectCallback(OnFitObject);

            CreateSwitch(datas.Length);
            SetSwitch(0);
        }

        /// <summary>
        /// Moves forward once for each entry visited before the match: with ids 5, 8 and 9, target
        /// 9 takes two moves, and an id that is not present moves once per entry.
        /// </summary>
        public void SetDefaultBanner(int gachaId)
        {
            // 指定したIDの位置にカテゴリを移動 or 指定位置の特定が面倒なのでそのままで一回り
            foreach(var key in m_bannerDic)
            {
                if (key.Value == gachaId) break;
                m_fingerChaseArea.MovePage(false);
            }
        }

        public void SetEnableScroll(bool isEnable)
        {
            m_fingerChaseArea.SetEnableScroll(isEnable);
        }

        private void CreateSwitch(int count)
        {
            // Old switches are destroyed before new ones are made, so repeated Setup calls don't
            // stack indicators.
            if (m_switchList != null)
            {
                for(var i = 0; i < m_switchList.Count; i++)
                {
                    DestroyImmediate(m_switchList[i].gameObject);
                }
            }
            m_switchList = new List<MenuParts_BannerSwitch>();

            for(var i = 0; i < count; i++)
            {
                var obj = Instantiate(m_switchObj);
                var parts = obj.GetComponent<MenuParts_BannerSwitch>();

                parts.gameObject.SetActive(true);
                m_switchList.Add(parts);

                UGUIUtil.BindTransform(m_switchAnchor, obj.transform);
            }
        }

        private void OnFitObject(FingerChasePage obj)
        {
            SetSwitch(obj.dataIndex);

            var se = SoundNameList.GetResource(SoundNameList.SE.FLICK);
            SoundSystem.instance.Play(se);
        }

        private void SetSwitch(int index)
        {
            for(var i = 0; i < m_switchList.Count; i++)
            {
                m_switchList[i].SetSwitch(index == i);
            }

            // Only the switch at index is turned on before the id is reported.
            m_categoryCallback(m_bannerDic[index]);
        }

        #region UnityMethod
        private void Awake()
        {
            // Prev moves with true and next with false; SetDefaultBanner moves with false, the
            // same direction as next.
            m_prevBtn.onClick.AddListener(() =>
            {
                m_fingerChaseArea.MovePage(true);
            });

            m_nextBtn.onClick.AddListener(() =>
            {
                m_fingerChaseArea.MovePage(false);
            });
        }
        #endregion
    }
}
