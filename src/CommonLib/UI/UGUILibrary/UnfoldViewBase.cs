/*
 * A Unity UI component that folds a panel region open or shut by scaling unfoldAreaRectTrans along
 * one axis (Y when isVertical, otherwise X) and shifting the footer by the collapsed amount so it
 * stays against the region's edge. Init wires every unfold button to toggle the view, records the
 * footer's resting position once, and snaps the region to collapsed. ShowUnfoldView then animates
 * through a coroutine, while ShowUnfoldViewImmediately sets the end state in one step.
 * IsViewShowed changes only when an animation finishes or Reset is called.
 */
using CommonLib.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CommonLib.UI.UGUILibrary
{
    /// <summary>
    /// 可折叠的按鈕＆視窗
    /// 例如: Setting按鈕與內容
    /// </summary>
    public class UnfoldViewBase : BaseUICom
    {
        /// <summary>
        /// 是否在Start時Init
        /// </summary>
        public bool isOnStartInit = false;

        /// <summary>
        /// 是否在OnEnable時Init
        /// </summary>
        public bool isOnEnableInit = true;

        /// <summary>
        /// 是否垂直的, false則水平
        /// </summary>
        public bool isVertical = true;

        /// <summary>
        /// 主視窗Header
        /// </summary>
        public BaseUICom header = null;

        /// <summary>
        /// 可折疊的視窗: 有activeSelf可區分是否可點選
        /// </summary>
        public UnityEngine.UI.Button[] unfoldButtons = null;

        /// <summary>
        /// 折疊動畫時間
        /// </summary>
        public float unfoldAnimTime = 0.3f;
        /// <summary>
        /// Moved in step with the fold area; its anchored position is always computed from
        /// footerOrginalPos plus the collapsed size.
        /// </summary>
        public BaseUICom footer = null;

        /// <summary>
        /// 折疊區塊
        /// </summary>
        public RectTransform unfoldAreaRectTrans = null;
        /// <summary>
        /// True while a non-forced animation is running; used to ignore further non-forced
        /// requests.
        /// </summary>
        private bool isShowingAnim = false;
        private Vector2 footerToUnfoldAreaOffset = Vector2.zero;
        private Vector2 unfoldAreaOrginalCenterPos = Vector2.zero;
        private Vector2 footerOrginalPos = Vector2.zero;
        /// <summary>
        /// Keeps footerOrginalPos from being overwritten by a later Init, when the footer may
        /// already be shifted.
        /// </summary>
        private bool isFooterOrginalPosRecorded = false;
        /// <summary>
        /// Incremented by each animation run; a running coroutine stops once this no longer matches
        /// the id it took.
        /// </summary>
        private int showAnimId = 0;

        /// <summary>
        /// 目前整個Panel是否打開
        /// </summary>
        public bool IsViewShowed { get; protected set; }

        private void OnEnable()
        {
            // isOnStartInit wins over isOnEnableInit, so Init is never run by both callbacks.
            if (!isOnStartInit && isOnEnableInit)
                Init();
        }

        // Use this for initialization
        void Start()
        {
            if (isOnStartInit)
                Init();
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Sets the shown state directly and clears the animation lock.
        /// </summary>
        protected void Reset(bool pIsShwoView = true)
        {
            IsViewShowed = pIsShwoView;
            isShowingAnim = false;
        }

        /// <summary>
        /// 直接顯示折疊動畫
        /// </summary>
        /// <param name="pIsShowView"></param>
        public void ShowUnfoldViewImmediately(bool pIsShowView = true)
        {
            Reset(pIsShowView);

            // Hidden gives scale 0 and a footer offset of the full size; e.g. a 200-high vertical
            // area moves the footer 200 up its Y axis.
            float showScale = pIsShowView ? 1.0f : 0;
            Vector2 offset = Vector2.zero;
            if (isVertical)
            {
                unfoldAreaRectTrans.localScale = new Vector3(1.0f, showScale, 1.0f);
                offset = new Vector2(0f, unfoldAreaRectTrans.sizeDelta.y * (1.0f - showScale));
                footer.rectTrans.anchoredPosition = footerOrginalPos + offset;
            }
            else
            {
                unfoldAreaRectTrans.localScale = new Vector3(showScale, 1.0f, 1.0f);
                offset = new Vector2(unfoldAreaRectTrans.sizeDelta.x * (1.0f - showScale), 0f);
                // Horizontal mode subtracts the offset, so the footer moves toward negative X as
                // the area shrinks.
                footer.rectTrans.anchoredPosition = footerOrginalPos - offset;
            }
        }


        /// <summary>
        ///  展開折疊動畫
        /// </summary>
        /// <param name="pIsShowView">是否要展示折疊區塊</param>
        public void ShowUnfoldView(bool pIsShowView = true, bool isForceUpdate = false)
        {
            // Setting IsViewShowed to the target first still works because the forced coroutine
            // skips the already-in-state check.
            if (isForceUpdate)
                Reset(pIsShowView);
            StartCoroutine(ShowListItemCR(unfoldAnimTime, pIsShowView, isForceUpdate));
        }

        public virtual void Init()
        {
            // The listener reads IsViewShowed at click time, so each click requests the opposite
            // of the last finished state.
            for (int i = 0; i < unfoldButtons.Length; ++i)
                unfoldButtons[i].onClick.AddListener(() =>
                {
                    ShowUnfoldView(!IsViewShowed);
                });

            // 原始位置記錄
            if (!isFooterOrginalPosRecorded)
            {
                // Footer scale is reset to one before its position is recorded as the resting
                // point.
                footer.rectTrans.localScale = Vector3.one;
                footerOrginalPos = footer.rectTrans.anchoredPosition;
                isFooterOrginalPosRecorded = true;
            }

            // Needs footerOrginalPos already recorded; leaves the view collapsed with IsViewShowed
            // false.
            ShowUnfoldViewImmediately(false);
            // 計算原始置中的位置
            if (isVertical)
            {
                // Measured after collapsing: half the height is subtracted in vertical mode, half
                // the width added in horizontal mode.
                unfoldAreaOrginalCenterPos = unfoldAreaRectTrans.anchoredPosition - new Vector2(0f, unfoldAreaRectTrans.sizeDelta.y / 2f);
            }
            else
            {
                unfoldAreaOrginalCenterPos = unfoldAreaRectTrans.anchoredPosition + new Vector2(unfoldAreaRectTrans.sizeDelta.x / 2f, 0f);
            }
            footerToUnfoldAreaOffset = footerOrginalPos - unfoldAreaOrginalCenterPos;
        }


        private IEnumerator ShowListItemCR(float pAnimTime, bool pIsShowView = true, bool isForceUpdate = false)
        {
            // 強制立即展開或縮回
            if (!isForceUpdate && IsViewShowed == pIsShowView)
                yield break;

            // 非強制執行且正在動畫中，禁止重複呼叫
            if (!isForceUpdate && isShowingAnim)
                yield break;
            // This flag only blocks other non-forced runs; a forced call starts a second coroutine
            // even while one is active, and the older one stops at its next frame.
            isShowingAnim = true;
            // Claiming a new id makes any older run exit after its next yield, leaving the final
            // state to this run.
            int animId = ++showAnimId;

            float eclipsedTime = 0f;
            float eclipsedTimeRate = 0;
            // 強制更新，計算目前時間與比率
            if (isForceUpdate)
            {
                if (isVertical)
                    eclipsedTimeRate = !pIsShowView ? (1 - unfoldAreaRectTrans.localScale.y) : unfoldAreaRectTrans.localScale.y;
                else
                    eclipsedTimeRate = !pIsShowView ? (1 - unfoldAreaRectTrans.localScale.x) : unfoldAreaRectTrans.localScale.x;
                // Starts partway through; e.g. hiding from scale 0.4 with a 0.3 s time gives rate
                // 0.6 and elapsed 0.18 s.
                eclipsedTime = pAnimTime * eclipsedTimeRate;
            }

            Vector2 footerOffset = Vector2.zero;
            while (true)
            {
                // Sine ease-out over a quarter period; at half the time, rate is sin(π/4) ≈ 0.707.
                float rate = Mathf.Sin(Mathf.Clamp01(eclipsedTime / pAnimTime) * Mathf.PI * 0.5f);
                float showScale = !pIsShowView ? 1.0f - rate : rate;
                if (isVertical)
                {
                    unfoldAreaRectTrans.localScale = new Vector3(1.0f, showScale, 1.0f);
                    footerOffset = new Vector2(0f, unfoldAreaRectTrans.sizeDelta.y * (1.0f - showScale));
                    footer.rectTrans.anchoredPosition = footerOrginalPos + footerOffset;
                }
                else
                {
                    unfoldAreaRectTrans.localScale = new Vector3(showScale, 1.0f, 1.0f);
                    footerOffset = new Vector2(unfoldAreaRectTrans.sizeDelta.x * (1.0f - showScale), 0f);
                    footer.rectTrans.anchoredPosition = footerOrginalPos - footerOffset;
                }

                // The end check comes after applying the scale, so the last frame sets the exact
                // final scale (rate 1).
                if (eclipsedTime >= pAnimTime)
                    break;
                yield return null;
                // Checked after each yield so a newer run takes over without both writing the same
                // frame.
                if (animId != showAnimId)
                    yield break;
                eclipsedTime += Time.deltaTime;
            }

            // Reached only by a run that was not superseded.
            IsViewShowed = pIsShowView;
            isShowingAnim = false;
        }
    }
}
