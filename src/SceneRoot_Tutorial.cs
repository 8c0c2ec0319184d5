/*
 * Scene root for the tutorial scene. OnSetArg keeps the "playMakerEvent" argument, and OnInit
 * starts a coroutine that waits half a second and then forwards that event name to the
 * TutorialManager FSM.
 */
using Norberex.BaseSystem.Scene;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートチュアクラス.
/// </summary>
public class SceneRoot_Tutorial : AbstractSceneRoot {

    /// <summary>
    /// 送信するイベント名.
    /// </summary>
    string m_SendEventName;

    /// <summary>
    /// 終了メソッド.
    /// </summary>
    /// <returns>終了コルーチン</returns>
    protected override IEnumerator OnTerm()
    {
        yield break;
    }

    /// <summary>
    /// 設定された時の処理.
    /// </summary>
    /// <param name="arg">引数</param>
    protected override void OnSetArg(Dictionary<string, object> arg)
    {
        // The name is reset on every call. A null dictionary or a missing key therefore leaves it
        // empty, and TutorialManager.SendFSMEvent drops empty names, so no event is sent.
        m_SendEventName = string.Empty;

        if (arg != null)
        {
            object o = string.Empty;
            if (arg.TryGetValue("playMakerEvent", out o))
            {
                m_SendEventName = (string)o;
            }
        }
    }

    /// <summary>
    /// 初期化メソッド.
    /// </summary>
    protected override void OnInit() {
        StartCoroutine(SendFSMEvent());
    }

    /// <summary>
    /// 遅延でFSMイベント呼び出し.
    /// </summary>
    /// <returns>処理のコルーチン</returns>
    IEnumerator SendFSMEvent() {
        yield return new WaitForSeconds(0.5f);
        TutorialManager.Instance.SendFSMEvent(m_SendEventName);
    }
}
