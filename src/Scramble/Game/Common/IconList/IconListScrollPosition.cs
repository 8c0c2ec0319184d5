/*
 * Holds the horizontal layouts for the three icon-list pages and the per-frame step used by the
 * scroll animation. Each preset is three x values in left-to-right order, spaced m_posX apart. now
 * and sort read the pages' current local x, so index i of one lines up with index i of the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.Game.Common.IconList
{
    public class IconListScrollPosition : MonoBehaviour
    {
        /// <summary>
        /// Positionの種類
        /// </summary>
        public enum Position
        {
            // 中央
            Middle,
            // 右側
            Right,
            // 左側
            Left,

            // ハーフスライドの中央
            HalfRight,
            // ハーフスライドの中央
            HalfLeft,

            // 超高速移動　右側
            ScreenOutRight,
            // 超高速移動　左側
            ScreenOutLeft,
        }

        [SerializeField]
        [Header("画面外にいくときのｘの座標")]
        private float m_posX = 640f;

        [SerializeField]
        [Header("スクロール時に1フレームに動くｘの座標")]
        private int m_scrollMoveFrame = 128;

        public float posX { get { return m_posX; } }
        public int scrollMoveFrame { get { return m_scrollMoveFrame; } }

        /// <summary>
        /// With the default 640 the presets are: middle -640, 0, 640; right 0, 640, 1280; halfRight
        /// -320, 320, 960; screenOutLeft -1920, -1280, -640. Each getter builds a new list, so
        /// callers may change it freely.
        /// </summary>
        public List<float> middle { get { return new List<float>() { -m_posX, 0f, m_posX }; } }
        public List<float> right { get { return new List<float>() { 0f, m_posX, 2f * m_posX }; } }
        public List<float> left { get { return new List<float>() { -2f * m_posX, -m_posX, 0f }; } }

        public List<float> halfRight { get { return new List<float>() { -m_posX / 2f, m_posX / 2f, m_posX + m_posX / 2f}; } }
        public List<float> halfLeft { get { return new List<float>() { -m_posX - m_posX / 2f, -m_posX / 2f, m_posX / 2f }; } }

        public List<float> screenOutRight { get { return new List<float>() { m_posX, 2f * m_posX, 3f * m_posX }; } }
        public List<float> screenOutLeft { get { return new List<float>() { -3f * m_posX, -2f * m_posX, -m_posX }; } }

        public List<float> now(List<IconListPage> pageList)
        {
            IconListPage[] pages = sort(pageList);
            List<float> currentPos = new List<float>();
            for (int i = 0; i < pages.Length; i++)
            {
                RectTransform rt = pages[i].GetComponent<RectTransform>();
                currentPos.Add(rt.localPosition.x);
            }

            return currentPos;
        }
        public IconListPage[] sort(List<IconListPage> pageList)
        {
            // ソートする
            IconListPage[] pages = pageList.ToArray();
            // Sorts ascending by local x truncated to int. Pages less than one unit apart compare
            // equal, and their order is not guaranteed.
            Array.Sort(pages, (a, b) =>
            {
                return (int)a.GetComponent<RectTransform>().localPosition.x - (int)b.GetComponent<RectTransform>().localPosition.x;
            });
            return pages;
        }
    }
}
