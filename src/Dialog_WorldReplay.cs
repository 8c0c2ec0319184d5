/*
 * Shows pickup replays in a pop-up list. Open stores the close callback, binds the back key and
 * close button to CloseAnime and fills the scroll view. Scrolling stays off until the pop-up
 * animation reports that it has opened.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Scramble.Game.Master;
using Scramble.Game.Common;

public class Dialog_WorldReplay : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_Trans;
    [SerializeField]
    private Button m_closeButton;
    [SerializeField]
    private ReplayScrollView m_scroll;
    [SerializeField]
    private ObjectBackEventOption m_backKey;
    [SerializeField]
    private CommonLib.UI.UGUILibrary.PopupAnim m_popupAnime;

    private Action m_closeCallBack;

    public bool isOpened { get; private set; }

    public void Open(global::Scramble.Game.Master.PickupReplayData[] dataList, Action closeCallBack)
    {
        m_closeCallBack = closeCallBack;

        // 閉じる
        m_backKey.onTapBack.RemoveAllListeners();
        m_backKey.onTapBack.AddListener(CloseAnime);
        m_closeButton.onClick.RemoveListener(CloseAnime);
        m_closeButton.onClick.AddListener(CloseAnime);

        // オープンの実行
        gameObject.SetActive(true);

        // リストを表示する
        m_scroll.InitArenaData(dataList);

        // スクロールビュー処理をとめる
        m_scroll.scrollRect.enabled = false;

        StartCoroutine(OpenAnime());
    }

    private IEnumerator OpenAnime()
    {
        isOpened = false;

        m_popupAnime.Open(() =>
        {
            isOpened = true;
        });

        // Polls every frame until the open animation's callback sets isOpened.
        while (isOpened == false)
        {
            yield return null;
        }

        // スクロールビュー開始
        m_scroll.scrollRect.enabled = true;
    }

    private void CloseAnime()
    {
        // Cleared as soon as closing starts, before the animation ends.
        isOpened = false;

        m_popupAnime.Close(() =>
        {
            if (m_closeCallBack != null)
            {
                m_closeCallBack();
            }

            // m_popupAnimeを有効にしておかないと
            // コルーチン等中断され、closeコールバックが
            // 呼ばれなくなる
            m_popupAnime.gameObject.SetActive(true);
            gameObject.SetActive(false);
        });

    }
}
