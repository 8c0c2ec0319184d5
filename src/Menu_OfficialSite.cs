/*
 * Menu entry that opens the official site in the external browser through WebViewWindow and closes
 * itself as soon as the base open finishes. IsActive reports the m_isOpen flag, which is set only
 * for the span of Open.
 */
using UnityEngine;
using System.Collections;

public class Menu_OfficialSite : Menu_HomeMenu_Child
{
    private const WebViewWindow.eUrlId TARGET_ENUM_URL = WebViewWindow.eUrlId.OfficialSite;

    bool m_isOpen = false;

    //====================================================
    //MainMethod
    //====================================================
    /// <summary>
    /// 初期化
    /// </summary>
    override public IEnumerator Setup()
    {
        WebViewWindow.Instance.Setup();
        yield return base.Setup();
    }

    /// <summary>
    /// 開く
    /// </summary>
    override public IEnumerator Open()
    {
        m_isOpen = true;
        // This is started without waiting for it, so the Close below runs while the browser launch
        // may still be in progress.
        StartCoroutine(WebViewWindow.Instance.OpenByBrowser(WebViewWindow.eUrlId.OfficialSite));

        yield return base.Open();

        yield return Close();
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    override public IEnumerator Close()
    {
        yield return base.Close();

        m_isOpen = false;
    }

    /// <summary>
    /// ウィンドウ開いているかどうか
    /// </summary>
    override public bool IsActive()
    {
        return m_isOpen;
    }
}
