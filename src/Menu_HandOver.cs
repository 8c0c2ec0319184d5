using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Scramble.Lib.Device;

public class Menu_HandOver : Menu_HomeMenu_Child
{
    private const WebViewWindow.eUrlId TARGET_ENUM_URL = WebViewWindow.eUrlId.Handover;

    private const string PAGE_URL = "https://transfer.example/ntv/%GAME_ID%/reg/top?type=%TYPE_ID%";
    private const int GAME_ID = 0;

    private const string REPLACE_STRING_GAME_ID = "%GAME_ID%";
    private const string REPLACE_STRING_TYPE_ID = "%TYPE_ID%";

    private const int TYPE_ID_IOS = 1;
    private const int TYPE_ID_ANDROID = 2;

    //====================================================
    //MainMethod
    //====================================================
    override public IEnumerator Setup()
    {
        WebViewWindow.Instance.Setup();
        yield return base.Setup();
    }

    override public IEnumerator Open()
    {
        StartCoroutine(WebViewWindow.Instance.VisibleWindow(TARGET_ENUM_URL, this.MakeUrl(), this.MakePostData()));
        yield return base.Open();
    }

    override public IEnumerator Close()
    {
        WebViewWindow.Instance.CloseWindow();
        yield return base.Close();
    }

    override public bool IsActive()
    {
        return WebViewWindow.Instance.m_isOpenWindow;
    }

    //====================================================
    //SubMethod
    //====================================================
    //URL生成
    public string MakeUrl()
    {
        string outputUrl = PAGE_URL;

        //ゲームIDの置き換え
        outputUrl = outputUrl.Replace(REPLACE_STRING_GAME_ID, GAME_ID.ToString());

#if UNITY_IOS
        outputUrl = outputUrl.Replace(REPLACE_STRING_TYPE_ID, TYPE_ID_IOS.ToString());
#else
        outputUrl = outputUrl.Replace(REPLACE_STRING_TYPE_ID, TYPE_ID_ANDROID.ToString());
#endif

        return outputUrl;
    }

    /// <summary>
    /// WebView用にポストするデータ生成用
    /// </summary>
    public Dictionary<string, string> MakePostData()
    {
        Dictionary<string, string> output = new Dictionary<string, string>();
        string uuid = DeviceManager.GetUUID();
        output.Add("UUID", uuid);
        return output;
    }

    public static IEnumerator RedirectWebView()
    {
        var inst = new Menu_HandOver();

        yield return WebViewWindow.Instance.RedirectWebView(TARGET_ENUM_URL, inst.MakeUrl(), inst.MakePostData());
    }
}
