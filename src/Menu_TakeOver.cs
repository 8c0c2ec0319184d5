/*
 * Opens the data transfer web page in the shared WebViewWindow. When isTakeOver is set,
 * OpenWebView first loads the stored transfer data, gives it a new GUID, sets both transfer flags
 * and saves it, so the later MakePostData call sends the new UUID. MakeUrl fills the game and type
 * placeholders of the page address before the window is shown.
 */
using Scramble.Lib.Device;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu_TakeOver : MonoBehaviour {

	// ユニークになるように注意
	private const WebViewWindow.eUrlId TARGET_ENUM_URL = WebViewWindow.eUrlId.TakeOver;
	private const string PAGE_URL = "https://takeover.example/game/%GAME_ID%/update/top?type=%TYPE_ID%";		// 引き継ぎページのURL
	private const int GAME_ID = 162;                                                            // ゲーム識別ID 
	private const string REPLACE_STRING_GAME_ID = "%GAME_ID%";									// 置き換え用文字列(ゲーム識別IDに置き換て)
	private const string REPLACE_STRING_TYPE_ID = "%TYPE_ID%";									// 置き換え用文字列(引き継ぎ識別IDに置き換え)
	
	private const int TYPE_ID_IOS = 1;							// 引き継ぎ元になる機体(いずれか1のみ設定)
	private	const int TYPE_ID_ANDROID = 2;						// 同上

	// プロパティ
	public bool isTakeOver
	{
		get { return m_isTakeOver; }
		set { m_isTakeOver = value; }
	}

	private bool m_isTakeOver = false;		// 引き継ぎするか

	// 引き継ぎページが開いているか
	public bool IsActive
    {
        get { return WebViewWindow.Instance.m_isOpenWindow; }
	}

	// 引き継ぎウェブページを開く
	public IEnumerator OpenWebView()
	{
		WebViewWindow.Instance.Setup();

		// 引き継ぎ時はUUIDを再発行してUUIDとTakeOverフラグを更新
		if (m_isTakeOver)
		{
			// 引き継ぎ時のUUIDを再発行して引き渡す
			DeviceManager.LoadTakeOverData();
			// A fresh GUID string replaces any earlier transfer UUID each time a transfer is
			// opened with isTakeOver set.
			DeviceManager.takeOverData.TakeOver_UUID = System.Guid.NewGuid().ToString();
			DeviceManager.takeOverData.IsTakeOver = true;
			DeviceManager.takeOverData.IsTakeOverCheck = true;
			DeviceManager.SaveTakeOverData();
		}


		// When isTakeOver is false, the page receives whatever UUID the stored transfer data
		// already holds.
		yield return WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.TakeOver, MakeUrl(), MakePostData());
	}

	public void Close()
    {
        WebViewWindow.Instance.CloseWindow();
	}

	// 引き継ぎ画面に表示するウェブページのURLを作成する
	public string MakeUrl()
	{
		var urlStr = PAGE_URL;

		// ID置き換え
		urlStr = urlStr.Replace(REPLACE_STRING_GAME_ID, GAME_ID.ToString());
		// The type placeholder always receives the Android value, 2.
		urlStr = urlStr.Replace(REPLACE_STRING_TYPE_ID, TYPE_ID_ANDROID.ToString());

		return urlStr;
	}

	// 引き継ぎ時にウェブページに送信するパラメータを作成
	public Dictionary<string,string> MakePostData()
	{
		var postData = new Dictionary<string, string>();

		string UUID = DeviceManager.takeOverData.TakeOver_UUID;
		postData.Add("UUID", UUID);

		return postData;
	}
}
