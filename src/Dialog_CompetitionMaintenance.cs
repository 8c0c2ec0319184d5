/*
 * Shows a maintenance message and, once closed, hands control to the maintenance flow. Open wires
 * the close button, clears every native back-button listener so only the button dismisses the
 * dialog, and shows the message. Close stores a teardown callback and then starts the close. The
 * teardown switches to the EntryPointSub scene, closes tutorials, reinitialises Photon and aborts
 * HTTP traffic.
 */
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Http;
using Norberex.BaseSystem.Scene;
using Scramble.Lib.Photon;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 大会のメンテナンスダイアログ
/// </summary>
public class Dialog_CompetitionMaintenance : DialogBase
{
    [SerializeField] Button m_closeButton;
    [SerializeField] Text m_messageText;
    [SerializeField] Text m_periodTimeText;

    DateTime StartDate;
    DateTime EndDate;

    void Start()
    {
    }

    /// <summary>
    /// 開始
    /// </summary>
    /// <param name="message">表示するメッセージ</param>
    public void Open(string message)
    {
        m_closeButton.onClick.AddListener(Close);

        // ネイティブバックボタンを無効にする
        BackEventOptionBase.onTapBack.RemoveAllListeners();

        m_periodTimeText.text = message;
        Init();
    }

    /// <summary>
    /// ボタンをタップした時の閉じ処理
    /// </summary>
    private void Close()
    {

        // The teardown is assigned as the completion callback before OnClose is called, rather
        // than run here, so it is in place when the close completes.
        OnCompleteCloseCallback = () =>
        {
            Main.IsErrorHandling = true;

            // Stops any coroutines still running on this dialog before the scene change is
            // requested.
            StopAllCoroutines();

            //-------------------------------------------------------
            // ミドルウェアの関連処理をしておいてメンテシーンに全てを委譲
            //-------------------------------------------------------
            Dictionary<string, object> arg = new Dictionary<string, object>(1);
            arg.Add("nextScene", string.Empty); // 次のシーンのエントリーポイント、空なら最初のシーン
            SceneChanger.Instance.Change("EntryPointSub", arg);

            // カレント内部状態の初期化(フォアにするなど稼働状態のジャンプ時)
            TutorialTipsManager.Close(); // チュートリアル表示物を閉じる
            TutorialManager.Instance.Close(); // チュートリアルを閉じる

            // Photon処理
            PhotonManager.Instance.Init();

            //http通信をアボートする
            HttpManager.Instance.SetErrorCallback(null);
            // Both HTTP callbacks are cleared before Abort is called.
            HttpManager.Instance.SetEndedAllCallback(null);
            HttpManager.Instance.Abort();
        };

        // コールバックを呼んで閉じアニメーションを始める
        OnClose(m_closeButton.gameObject);
    }
}
