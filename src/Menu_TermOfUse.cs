/*
 * Shows the terms of use web page through the shared WebViewWindow as a home menu child, and
 * reports itself active while that window is open.
 */
using System.Collections;
using UnityEngine;

public class Menu_TermOfUse : Menu_HomeMenu_Child
{
    // ユニークになるように注意
    private const WebViewWindow.eUrlId TARGET_ENUM_URL = WebViewWindow.eUrlId.TermOfUse;

	public override IEnumerator Setup()
    {
        WebViewWindow.Instance.Setup();

        yield return base.Setup();
    }

    public override IEnumerator Open()
    {
        // Webビュー画面を開く
        StartCoroutine(WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.TermOfUse));
        // The page coroutine is started but not awaited, so base.Open runs at once.
        yield return base.Open();
    }

    public override IEnumerator Close()
    {
        WebViewWindow.Instance.CloseWindow();
        yield return base.Close();
    }

    public override bool IsActive()
    {
        return WebViewWindow.Instance.m_isOpenWindow;
    }
}
