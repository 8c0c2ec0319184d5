/*
 * Wraps the shared web view window to show notices. One overload opens the notice list; the other
 * opens a single forced notice at a given url, with a "don't show today" checkbox. Both register
 * this object's JavaScript callback and post the user's id with the page request. IsChecked reads
 * the checkbox state back from the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Scramble.Lib.Api;
using Scramble.Game.Master;

/// <summary>
/// インフォメーション画面
/// </summary>
public class Menu_Info : MonoBehaviour
{
  //--------------------------------------------------
  //プロパティ
  //--------------------------------------------------
  public bool IsChecked { get { return WebViewWindow.Instance.IsChecked; } }

  //--------------------------------------------------
  //メソッド
  //--------------------------------------------------
  /// <summary>
  /// 初期化
  /// </summary>
  public void Setup()
  {
    // Setup and CloseWindow only forward to the shared window instance, so any other menu using
    // the same window shares its state.
    WebViewWindow.Instance.Setup();
  }

  /// <summary>
  /// ウインドウを閉じる処理（強制表示で利用される）
  /// </summary>
  public void CloseWindow()
  {
    WebViewWindow.Instance.CloseWindow();
  }

  /// <summary>
  /// インフォメーション一覧を表示する
  /// </summary>
  /// <returns></returns>
  public IEnumerator VisibleWindow()
  {
    // webview設定
    WebViewWindow.Instance.SetJsCallback(JsCallback);

    // 通常はインフォメーション一覧
    var eUrl = WebViewWindow.eUrlId.InfoList;
    // The user id is posted so the page can be built for that user.
    var userData = UserData.GetData();

    // webview開く
    Dictionary<string, string> postData = new Dictionary<string, string>();
    postData.Add("user_id", userData.id.ToString());
    // The coroutine waits until the window's own open routine finishes.
    yield return WebViewWindow.Instance.VisibleWindow(eUrl, postData);
  }

  /// <summary>
  /// 強制表示画面
  /// </summary>
  public IEnumerator VisibleWindow(string url)
  {
    //「今日はもう表示しないボタン」のセットアップ
    WebViewWindow.Instance.SetupCheckbox();

    // webview設定
    WebViewWindow.Instance.SetJsCallback(JsCallback);

    // The detail page id is paired with the explicit url passed in, unlike the list view, which
    // uses the id alone.
    WebViewWindow.eUrlId eUrl = WebViewWindow.eUrlId.InfoDetail;

    var userData = UserData.GetData();

    // webview開く
    Dictionary<string, string> postData = new Dictionary<string, string>();
    postData.Add("user_id", userData.id.ToString());
    yield return WebViewWindow.Instance.VisibleWindow(eUrl, url, postData);
  }

  /// <summary>
  /// JavaScriptからのコールバック
  /// </summary>
  /// <param name="str"></param>
  public void JsCallback(string str)
  {
  }
}
