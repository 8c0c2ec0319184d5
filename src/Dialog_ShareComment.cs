/*
 * Collects a comment and shares a replay. Open wires the cancel and send buttons. Send starts
 * ShareAPI, which shows the connecting indicator, posts the replay id with the input text, then
 * closes the dialog. The caller's callback is registered to run when that close completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Game.Common;
using Scramble.Lib.Util;

public class Dialog_ShareComment : DialogBase
{
    [SerializeField]
    UnityEngine.UI.Button m_cancelButton;
    [SerializeField]
    UnityEngine.UI.Button m_transmissionButton;
    [SerializeField]
    UnityEngine.UI.InputField m_commentText;

    //---------------------------------------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
    }

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// ダイアログを開く
    /// </summary>
    public void Open(int replayId, Action shareCallBack)
    {
        // 閉じる
        m_cancelButton.onClick.AddListener(() =>
        {
            OnClose(m_cancelButton.gameObject);
        });

        // 送信ボタン
        m_transmissionButton.onClick.AddListener(() =>
        {
            StartCoroutine(
                ShareAPI(replayId, shareCallBack)
            );
        });

        // オープンの実行
        Init();
    }

    IEnumerator ShareAPI(int replayId, Action shareCallBack)
    {

        // Waits one frame before showing the indicator.
        yield return null;
        Menu_NowLoading.Instance.Setup_Connecting();

        yield return Apis.Api_ShareReplay(replayId, m_commentText.text);

        Menu_NowLoading.Instance.Deactive_Connecting();

        if(shareCallBack != null)
        {
            // A null callback leaves any existing close callback untouched.
            OnCloseCompleteCallback = shareCallBack;
        }
        OnClose(m_transmissionButton.gameObject);
    }
}
