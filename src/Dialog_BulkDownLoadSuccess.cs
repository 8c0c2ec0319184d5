/*
 * Shows the bulk download success dialog: Open first removes every back-button listener, then
 * wires OK to close the dialog, then starts the base open sequence.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib;
using Norberex.BaseSystem.Sound;

/// <summary>一括ダウンロード(成功)</summary>
public class Dialog_BulkDownLoadSuccess : DialogBase
{
	/// <summary>OKボタン</summary>
	[SerializeField] private Button m_okButton;

	void Start()
	{
	}

	public void Open()
	{
		// バックボタンイベントを削除
		BackEventOptionBase.onTapBack.RemoveAllListeners();

		// OKボタンイベント登録
		m_okButton.onClick.AddListener(() =>
		{
			OnClose(m_okButton.gameObject);
		});

		// オープン処理開始
		Init();
	}
}
