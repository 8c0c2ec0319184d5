/*
 * Menu entry that opens the contact page in the external browser through WebViewWindow, then
 * closes itself straight away. m_isOpen is what IsActive reports, and it is true only while Open
 * runs.
 */
using UnityEngine;
using System.Collections;

public class Menu_ContactUs : Menu_HomeMenu_Child
{
    private const WebViewWindow.eUrlId TARGET_ENUM_URL = WebViewWindow.eUrlId.ContactUs;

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
        // The browser coroutine runs on its own and is not awaited, so Open goes on to the base
        // open and then closes at once.
        StartCoroutine(WebViewWindow.Instance.OpenByBrowser(TARGET_ENUM_URL));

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
