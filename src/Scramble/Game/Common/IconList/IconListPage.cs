/*
 * One of the three page objects in an icon list. It stores the tap, long-press, drag and scroll
 * callbacks for its icons and lets the scroller set its horizontal position. Building icons and
 * filling them with card data are virtual hooks left empty for subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Util;
using Scramble.Game.Master;

namespace Scramble.Game.Common.IconList
{
    public class IconListPage : MonoBehaviour
    {
        [SerializeField]
        protected Transform[] m_anchors = null;

        protected List<GameObject> m_icons = null;
        protected Action<GameObject> m_tapCB = null;
        protected Action<GameObject> m_longPushCB = null;
        protected Action<GameObject> m_dragCB = null;
        protected Action<IconList.Direction> m_scrollCB = null;

        public void SetCallback(Action<GameObject> tapCB, Action<GameObject> longPushCB, Action<GameObject> dragCB, Action<IconList.Direction> scrollCB)
        {
            this.m_tapCB = tapCB;
            this.m_longPushCB = longPushCB;
            this.m_dragCB = dragCB;
            this.m_scrollCB = scrollCB;

            // Runs after the callbacks are stored, so a subclass's SetupIcon can hand them to its
            // icons.
            SetupIcon();
        }
        protected virtual void SetupIcon()
        {
        }

        public void Clear()
        {
            gameObject.SetActive(false);
            for(int i = 0; i < m_icons.Count; i++)
            {
                m_icons[i].gameObject.SetActive(false);
            }
        }
        public virtual void LoadPage(UserCardData[] datas, int[] selectIDs = null)
        {
        }
        public virtual void UpdateIcon(UserCardData[] datas, int[] selectIDs = null)
        {
        }

        public void ForceSetPositionX(float posX)
        {
            Vector3 localPosition = GetComponent<RectTransform>().localPosition;
            // Converting through Vector2 drops z, so writing the value back sets the page's local
            // z to 0 as well as changing x.
            Vector2 position = localPosition;
            position.x = posX;

            GetComponent<RectTransform>().localPosition = position;
        }
    }
}
