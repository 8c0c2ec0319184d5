/*
 * Animates the three icon-list pages sideways when an arrow button or a page asks to scroll. Each
 * request runs ScrollFlow, which reports the page change first. On a normal tap it then loads the
 * adjacent page and slides one slot. During rapid tapping it instead flings the pages off screen,
 * reloads them all and brings them back with a half slide. m_isScrolling marks a running
 * animation, and m_isBarrage marks rapid tapping; overlapping flows share both flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Util;

namespace Scramble.Game.Common.IconList
{
    public class IconListScroll : MonoBehaviour
    {
        [SerializeField]
        private IconListScrollPosition m_pos = null;
        public IconListScrollPosition pos { get { return m_pos; } }

        [SerializeField]
        private Button m_prevBtn = null;
        [SerializeField]
        private Button m_nextBtn = null;

        private bool m_isScrolling = false;
        private bool m_isBarrage = false;

        private Coroutine m_scrollCoroutine = null;

        [SerializeField]
        [Header("連打が終わってからの待ち時間")]
        private float m_barrageWaitTime = 0.3f;

        private List<IconListPage> m_pages = null;
        private Action<IconListScrollPosition.Position> m_loadAllPageCB = null;
        private Action<bool> m_movePageCB = null;

        // ページの読み込み後
        private Action<bool> m_loadPageCB = null;

        public void Setup(List<IconListPage> pages, Action<IconListScrollPosition.Position> loadAllPageCB, Action<bool> movePageCB, Action<bool> loadPageCB)
        {
            m_pages = pages;
            m_loadAllPageCB = loadAllPageCB;
            m_movePageCB = movePageCB;
            m_loadPageCB = loadPageCB;

            // 左右ボタンタップ時の処理
            m_prevBtn.onClick.AddListener(() => ScrollCallback(IconList.Direction.Left));
            m_nextBtn.onClick.AddListener(() => ScrollCallback(IconList.Direction.Right));
        }
        public void ScrollCallback(IconList.Direction direction)
        {
            // Stopping the previous flow cancels its waits and pending callbacks, but not an
            // animation it already started as its own coroutine. Waiting on m_isScrolling keeps
            // the next animation from overlapping it.
            if(m_scrollCoroutine != null)
            {
                StopCoroutine(m_scrollCoroutine);
            }

            m_scrollCoroutine = StartCoroutine(ScrollFlow(direction));
        }
        private IEnumerator ScrollFlow(IconList.Direction direction)
        {
            // The page counter moves on every tap, even while pages are still animating from an
            // earlier tap.
            m_movePageCB(IsNext(direction));

            // 連打時
            if (m_isBarrage)
            {
                // Rapid path: wait for the running slide, fling all pages off screen, wait for
                // that and for m_barrageWaitTime, then reload every page and ease the pages back
                // with a half slide.
                while (m_isScrolling)
                {
                    yield return null;
                }

                yield return StartCoroutine(ScreenOutScroll(direction));

                while (m_isScrolling)
                {
                    yield return null;
                }

                // Further taps during this pause stop the flow and restart the rapid path, so only
                // the last tap's reload runs.
                yield return new WaitForSeconds(m_barrageWaitTime);


                if (IsNext(direction))
                {
                    // 一段階目の終了位置で処理
                    m_loadAllPageCB(IconListScrollPosition.Position.HalfRight);
                }
                else
                {
                    // 一段階目の終了位置で処理
                    m_loadAllPageCB(IconListScrollPosition.Position.HalfLeft);
                }

                // ハーフスクロール
                StartCoroutine(HalfScroll(direction));

                // Cleared without waiting for the half slide. A tap during that slide takes the
                // normal path and sets the flag again, because m_isScrolling is still true.
                m_isBarrage = false;
            }
            else
            {
                // A tap that arrives during a slide marks rapid tapping.
                if (m_isScrolling)
                {
                    // 連打開始
                    m_isBarrage = true;

                    // 一度スクロールが終わるまで待つ
                    while (m_isScrolling)
                    {
                        yield return null;
                    }
                }

                // ページの読み込み
                m_loadPageCB(IsNext(direction));

                // デフォルトスクロール
                StartCoroutine(DefaultScroll(direction));
                // The load callback above runs before DefaultScroll starts, so page content is set
                // before the slide. A rapid-tapping flag set earlier in this flow stays up for
                // m_barrageWaitTime, so a follow-up tap within that time takes the rapid path.
                yield return new WaitForSeconds(m_barrageWaitTime);
                m_isBarrage = false;
            }
        }

        /// <summary>
        /// Moves each page linearly from fromPos[i] to toPos[i]; pages and both lists are in
        /// left-to-right order. moveLength only sets the number of steps. Mathf.Lerp clamps t, so
        /// the last frame lands exactly on the target. With moveLength 640 and a step of 128, t
        /// runs 0, 0.2 … 1.0 over six frames. With 320 it runs 0, 0.4, 0.8, 1.2.
        /// </summary>
        private IEnumerator PlayScroll(List<float> fromPos, List<float> toPos, float moveLength)
        {
            IconListPage[] pages = pos.sort(m_pages);

            // スクロール処理
            float movedLength = 0f;
            while (true)
            {
                float t = movedLength / moveLength;

                for (int i = 0; i < pages.Length; i++)
                {
                    float posX = Mathf.Lerp(fromPos[i], toPos[i], t);
                    pages[i].ForceSetPositionX(posX);
                }

                if (1f <= t)
                {
                    break;
                }

                movedLength += pos.scrollMoveFrame;

                yield return null;
            }
        }

        /// <summary>
        /// 通常のスクロール
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        private IEnumerator DefaultScroll(IconList.Direction direction)
        {
            m_isScrolling = true;
            IconListPage[] pages = m_pos.sort(m_pages);

            if (IsNext(direction))
            {
                // The leftmost page jumps to 2posX, so the pages sit at 0, posX and 2posX. Sliding
                // by -posX into the middle preset centres the page that was at posX and reuses the
                // old left page on the right.
                pages[0].ForceSetPositionX(2f * m_pos.posX);

                // 0 0.5 1
                yield return PlayScroll(m_pos.now(m_pages), m_pos.middle, m_pos.posX);
            }
            else
            {
                // Mirror case: the pages sit at -2posX, -posX and 0, then slide by +posX into the
                // middle preset.
                pages[2].ForceSetPositionX(2f * -m_pos.posX);

                // 0 0.5 1
                yield return PlayScroll(m_pos.now(m_pages), m_pos.middle, m_pos.posX);
            }
            m_isScrolling = false;
        }
        /// <summary>
        /// ハーフスクロール
        /// </summary>
        private IEnumerator HalfScroll(IconList.Direction direction)
        {
            m_isScrolling = true;

            // ハーフスクロール　１
            if (IsNext(direction))
            {
                yield return PlayScroll(m_pos.now(m_pages), m_pos.middle, m_pos.posX / 2f);
            }
            else
            {
                yield return PlayScroll(m_pos.now(m_pages), m_pos.middle, m_pos.posX / 2f);
            }
            m_isScrolling = false;
        }
        /// <summary>
        /// 高速度でスクロール
        /// 画面外までスクロールさせる
        /// </summary>
        private IEnumerator ScreenOutScroll(IconList.Direction direction)
        {
            m_isScrolling = true;

            if (IsNext(direction))
            {
                // From the middle preset each page moves 2posX over a moveLength of posX, twice as
                // fast as a normal slide.
                yield return PlayScroll(m_pos.now(m_pages), m_pos.screenOutLeft, m_pos.posX);
            }
            else
            {
                yield return PlayScroll(m_pos.now(m_pages), m_pos.screenOutRight, m_pos.posX);
            }
            m_isScrolling = false;
        }

        /// <summary>
        /// スクロールをキャンセルし速攻で終了
        /// </summary>
        private IEnumerator ScrollCancel()
        {
            // 0 0.5 1
            yield return PlayScroll(m_pos.now(m_pages), m_pos.middle, m_pos.posX / 2f);
        }

        /// <summary>
        /// 左右へのスクロールのアクティブを切り替える
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveArrorBtn(bool isActive)
        {
            m_prevBtn.gameObject.SetActive(isActive);
            m_nextBtn.gameObject.SetActive(isActive);
        }

        /*  
         *  座標指定
         */
        public void ForceSetPositionX(List<float> posX)
        {
            // Applies values in m_pages creation order, not in the on-screen order the animations
            // use.
            for (int i = 0; i < m_pages.Count; i++)
            {
                m_pages[i].ForceSetPositionX(posX[i]);
            }
        }
        public void SetPositionX(IconListScrollPosition.Position position)
        {
            List<float> pos = new List<float>();
            switch (position)
            {
                case IconListScrollPosition.Position.Middle:
                    {
                        pos = m_pos.middle;
                    }
                    break;
                case IconListScrollPosition.Position.Right:
                    {
                        pos = m_pos.right;
                    }
                    break;
                case IconListScrollPosition.Position.Left:
                    {
                        pos = m_pos.left;
                    }
                    break;
                case IconListScrollPosition.Position.HalfRight:
                    {
                        pos = m_pos.halfRight;
                    }
                    break;
                case IconListScrollPosition.Position.HalfLeft:
                    {
                        pos = m_pos.halfLeft;
                    }
                    break;
                case IconListScrollPosition.Position.ScreenOutRight:
                    {
                        pos = m_pos.screenOutRight;
                    }
                    break;
                case IconListScrollPosition.Position.ScreenOutLeft:
                    {
                        pos = m_pos.screenOutLeft;
                    }
                    break;
            }
            ForceSetPositionX(pos);
        }
        public void SetDragPositionX(float posX)
        {
            // Offsets the middle preset by posX for the pages in their current left-to-right
            // order. posX 0 restores the middle layout.
            IconListPage[] pages = m_pos.sort(m_pages);
            List<float> currentPos = new List<float>();

            for (int i = 0; i < pages.Length; i++)
            {
                currentPos.Add(m_pos.middle[i] + posX);
            }

            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].ForceSetPositionX(currentPos[i]);
            }
        }

        private bool IsNext(IconList.Direction direction)
        {
            // Only Right counts as next; Left, Top and Bottom all count as previous.
            return (direction == IconList.Direction.Right);
        }
    }
}
