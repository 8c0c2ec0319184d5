/*
 * Base component for a paged icon grid whose pages are shown through three page objects that
 * IconListScroll slides left and right. Setup builds the three pages and gives them the tap,
 * long-press and drag callbacks plus the scroll entry point. It then registers this class's page
 * counter and page-loading hooks with the scroller. Loading pages, refreshing icons and computing
 * the maximum page are virtual hooks that do nothing here, for subclasses to fill in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Util;

namespace Scramble.Game.Common.IconList
{
    public class IconList : MonoBehaviour
    {
        public enum Direction
        {
            Top,
            Bottom,
            Right,
            Left,
        }

        // 最小ページ
        protected const int MIN_PAGE = 1;
        // 1ページあたりのGameObjectの数
        [SerializeField]
        [Header("1ページあたりのGameObjectの数")]
        protected int m_iconPerPage = 15;

        [SerializeField]
        protected IconListScroll m_iconScroll = null;
        [SerializeField]
        [Header("ページのプレファブ")]
        protected GameObject m_pagePrefab = null;

        // 現在のページ数
        [SerializeField]
        protected Text m_nowPageText = null;
        // 最大ページ数
        [SerializeField]
        protected Text m_maxPageText = null;

        [SerializeField]
        protected Text m_nowIconText = null;
        [SerializeField]
        protected Text m_maxIconText = null;

        protected int m_nowPage = 0;
        protected int m_maxPage = 0;

        protected int[] m_selectIds = null;
        protected List<IconListPage> m_pages = null;
        protected List<RectTransform> m_pageTr = null;

        public virtual void Setup(Action<GameObject> tapCB, Action<GameObject> longPushCB, Action<GameObject> dragCB)
        {
            //  ページのセットアップ
            m_pages = new List<IconListPage>();
            m_pageTr = new List<RectTransform>();

            // Exactly three pages are built because every IconListScrollPosition preset holds
            // three x values, one per page.
            for (int i = 0; i < 3; i++)
            {
                GameObject pageObject = Instantiate(m_pagePrefab);
                UGUIUtil.BindTransform(transform, pageObject.transform);

                IconListPage page = pageObject.GetComponent<IconListPage>();
                m_pages.Add(page);

                RectTransform rect = pageObject.GetComponent<RectTransform>();
                m_pageTr.Add(rect);

                // Passing m_iconScroll.ScrollCallback lets each page request a scroll in a given
                // Direction.
                page.SetCallback(tapCB, longPushCB, dragCB, m_iconScroll.ScrollCallback);
            }

            // スクロール
            m_iconScroll.Setup(m_pages, (pos) => StartCoroutine(LoadAllPage(pos)), SetNowPage, LoadPageCallback);
            // Page numbers start at MIN_PAGE; the counter text is set here because
            // SetNowPage only runs after a scroll.
            m_nowPage = MIN_PAGE;
            m_nowPageText.text = m_nowPage.ToString();
        }
        public void Reload()
        {
            // Passes Middle to LoadAllPage, the same hook the scroller calls with HalfLeft or
            // HalfRight after rapid taps.
            StartCoroutine(LoadAllPage(IconListScrollPosition.Position.Middle));
        }
        public virtual void UpdateIcon()
        {
        }

        protected virtual void LoadPageCallback(bool isNext)
        {
            if (isNext)
            {
                LoadNextPage();
            }
            else
            {
                LoadPrevPage();
            }
        }

        protected virtual IEnumerator LoadAllPage(IconListScrollPosition.Position position)
        {
            yield return null;
        }
        protected virtual void LoadNextPage()
        {
        }
        protected virtual void LoadPrevPage()
        {
        }

        /// <summary>
        /// 左右へのスクロールのアクティブを切り替える
        /// </summary>
        /// <param name="isEnable"></param>
        public void SetScrollEnable(bool isEnable)
        {
            m_iconScroll.SetActiveArrorBtn(isEnable);
        }

        /// <summary>
        /// 選択済みのものをセットする
        /// </summary>
        /// <param name="selectIds"></param>
        public void SetSelectIds(int[] selectIds)
        {
            m_selectIds = selectIds;

            UpdateIcon();
        }

        protected virtual void SetNowPage(bool isNext)
        {
            // The scroller calls this at the start of each scroll, before any animation, so the
            // counter changes as soon as a tap is handled.
            m_nowPage = GetPage(m_nowPage, isNext);
            m_nowPageText.text = m_nowPage.ToString();
        }
        /// <summary>
        /// Wraps around both ends. With m_maxPage 5, next from 5 gives 6, which exceeds 5 and
        /// becomes MIN_PAGE 1. Previous from 1 gives 0, which becomes 5.
        /// </summary>
        protected virtual int GetPage(int basePage, bool isNext)
        {
            int page = basePage;
            if (isNext)
            {
                page++;

                if(m_maxPage < page)
                {
                    page = MIN_PAGE;
                }
            }
            else
            {
                page--;

                if(page < MIN_PAGE)
                {
                    page = m_maxPage;
                }
            }

            return page;
        }
        protected virtual void SetMaxPage()
        {
        }

        public void SetDragPositionX(float posX)
        {
            m_iconScroll.SetDragPositionX(posX);
        }
    }
}
