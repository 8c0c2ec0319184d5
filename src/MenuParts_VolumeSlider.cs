/*
 * Turns a draggable knob into a stepped volume control whose steps are the positions in
 * m_pointList; the index of the chosen position is the value passed to the callbacks. Setup stores
 * two callbacks and hooks the knob's drag and drag-end events and the area's click event. While
 * dragging, the fill line follows the knob and the drag callback gets the nearest step. On release
 * or on a click, the knob snaps to the nearest step, the end callback gets that index and a decide
 * sound plays. Every path finds the step with SearchNeighborPoint and moves the knob with
 * MoveToTargetPoint.
 */
using System.Collections.Generic;

using Scramble.Game.Sound;

using Scramble.Lib.UGUI;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ボリュームスライダー
/// </summary>
public class MenuParts_VolumeSlider : MonoBehaviour
{
    //ドラッグ終了時に鳴らすサウンドリソース
    private const SoundNameList.SE DRAG_END_SE = SoundNameList.SE.DECIDE;

    //ドラッグするオブジェクト
    [SerializeField]
    private UGUIDragGameObject m_sliderObject;

    //スライダー移動範囲
    [SerializeField]
    private UGUIPointerHandler m_sliderAreaObject;

    //エフェクトライン
    [SerializeField]
    private Image m_effectLineObject;

    //移動先座標リスト
    [SerializeField]
    private List<Transform> m_pointList;

    //テキスト表示
    [SerializeField]
    private Text m_textNum;

    //ドラッグ時に呼び出すコールバック
    private UnityAction<int> m_callback;

    //ドラッグ終了時に呼び出すコールバック
    private UnityAction<int> m_endCallback;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="dragCallback">ドラッグ時に呼び出すコールバック</param>
    /// <param name="dragEndCallback">ドラッグ終了時に呼び出すコールバック</param>
    /// <param name="defaultPoint">初期位置</param>
    public void Setup(UnityAction<int> dragCallback, UnityAction<int> dragEndCallback, int defaultPoint = -1)
    {
        m_callback = dragCallback;
        m_endCallback = dragEndCallback;

        // Releases go to OnDragEnd, and a click in the area goes to OnPointerClick, so a tap snaps
        // the knob without any drag.
        m_sliderObject.SetCallbackDrag(OnDrag);
        m_sliderObject.SetCallbackDragEnd(OnDragEnd);
        m_sliderAreaObject.AddListenerPointerClick(OnPointerClick);

        // A negative default leaves the knob where the scene placed it; any other value is used as
        // an index into m_pointList, so it must be below its count.
        if (0 <= defaultPoint)
        {
            this.MoveToTargetPoint(defaultPoint);
        }

        // Runs even without a default point, so the fill line matches the knob's starting
        // position.
        this.SetEffectLength();
    }

    /// <summary>
    /// ドラッグ
    /// </summary>
    private void OnDrag(Vector2 targetPoint)
    {
        // The fill is taken from the knob's current x before any snapping, so the line follows the
        // finger smoothly between steps.
        this.SetEffectLength();

        int neighborPoint = this.SearchNeighborPoint(targetPoint);

        if (m_textNum != null)
        {
            m_textNum.text = neighborPoint.ToString();
        }

        // SearchNeighborPoint returns -1 when no step is close enough, and in that case the
        // callback is skipped.
        if (m_callback != null && 0 <= neighborPoint)
        {
            m_callback(neighborPoint);
        }
    }

    /// <summary>
    /// ドラッグ終了
    /// </summary>
    private void OnDragEnd(Vector2 targetPoint)
    {
        int neighborPoint = this.SearchNeighborPoint(targetPoint);

        // MoveToTargetPoint ignores -1, so a release far from every step leaves the knob where it
        // was dropped.
        this.MoveToTargetPoint(neighborPoint);
        if (m_endCallback != null && 0 <= neighborPoint)
        {
            m_endCallback(neighborPoint);
        }

        Norberex.BaseSystem.Sound.SoundSystem.instance.Play(SoundNameList.GetResource(DRAG_END_SE));
    }

    /// <summary>
    /// タップ
    /// </summary>
    private void OnPointerClick(PointerEventData pointerEventData)
    {
        var useCamera = m_sliderObject.UsedCamera;
        if (useCamera == null)
        {
            useCamera = Camera.main;
        }

        // The pointer position is in screen space, but the steps are compared in world space;
        // passing the Vector3 as a Vector2 drops z.
        var worldPosition = useCamera.ScreenToWorldPoint(pointerEventData.position);
        int neighborPoint = this.SearchNeighborPoint(worldPosition);
        this.MoveToTargetPoint(neighborPoint);

        if (m_endCallback != null && 0 <= neighborPoint)
        {
            m_endCallback(neighborPoint);
        }

        Norberex.BaseSystem.Sound.SoundSystem.instance.Play(SoundNameList.GetResource(DRAG_END_SE));
    }

    /// <summary>
    /// 近傍の座標の番号を検索
    /// </summary>
    private int SearchNeighborPoint(Vector2 targetPoint)
    {
        int nearestPointNum = -1;
        // The distances are squared, so a step only counts if it is within 100 world units; with
        // none in range, or an empty list, the result stays -1.
        float nearestLength = 10000;

        for (int i = 0, count = m_pointList.Count; i < count; i++)
        {
            var point = m_pointList[i];
            var nowLength = (new Vector2(point.position.x, point.position.y) -
                             new Vector2(targetPoint.x, targetPoint.y)).SqrMagnitude();

            // The comparison is strict, so on a tie the lower index wins.
            if (nearestLength <= nowLength)
                continue;

            nearestLength = nowLength;
            nearestPointNum = i;
        }

        return nearestPointNum;
    }

    /// <summary>
    /// 指定した座標まで移動させる
    /// </summary>
    private void MoveToTargetPoint(int pointNum)
    {
        // A -1 from SearchNeighborPoint lands here and changes nothing.
        if (pointNum < 0)
            return;

        var point = m_pointList[pointNum];
        m_sliderObject.transform.position = point.position;

        this.SetEffectLength();

        if (m_textNum != null)
        {
            m_textNum.text = (pointNum).ToString();
        }
    }

    /// <summary>
    /// エフェクトの長さを現在位置から設定
    /// </summary>
    private void SetEffectLength()
    {
        if (m_pointList.Count == 0)
            return;

        float lineStartPointX = m_pointList[0].transform.position.x;
        float lineEndPointX = m_pointList[m_pointList.Count - 1].transform.position.x;
        float allLineLength = lineEndPointX - lineStartPointX;

        float sliderPointX = m_sliderObject.transform.position.x - lineStartPointX;
        // The fill is the knob's x as a share of the span from the first step to the last: first
        // at 0, last at 10 and knob at 2.5 give 0.25.
        float percent = (sliderPointX) / allLineLength;

        m_effectLineObject.fillAmount = percent;
    }
}
