/*
 * Opens the official information dialog: the close button is wired to close it, the scroll view
 * fills its list, and only then does the base open sequence begin.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Api;

/// <summary>公式情報ダイアログ</summary>
public class Dialog_OfficialContent : DialogBase
{
	/// <summary>閉じるボタン</summary>
	[SerializeField] private Button m_closeButton;

	/// <summary>スクロールビュー</summary>
	[SerializeField] private OfficialListScrollView m_scrollView;

	public void Open()
	{
		// 閉じるボタンイベント登録
		m_closeButton.onClick.AddListener(() =>
		{
			OnClose(m_closeButton.gameObject);
		});

		// 公式情報一覧の初期化
		m_scrollView.InitializeList();

		// オープン処理開始
		Init();
	}
}
