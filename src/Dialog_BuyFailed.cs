/*
 * Purchase-failure message dialog: the close button and the Android back key both close it, and an
 * optional callback runs once closing completes.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common;
using UnityEngine.UI;
using UnityEngine;
using System;

public class Dialog_BuyFailed : DialogBase
{

	//閉じるボタン
	[SerializeField] private Button m_closeButton;
	//メッセージテキスト
	[SerializeField] private Text m_messageText;
	//Android戻るボタン設定
	[SerializeField] private ObjectBackEventOption m_backKeyOption;

	private void Start()
	{

	}

	//購入失敗した時の処理ダイアログ
	public void Open(string message, Action callback = null)
	{
		m_messageText.text = message;

		Init();
		// Assigned after Init; a null callback leaves OnCloseCompleteCallback as it is.
		if (callback != null) { OnCloseCompleteCallback = callback; }

		//閉じるボタンのボタン設定
		m_closeButton.onClick.AddListener(() => { OnClose(m_closeButton.gameObject); });

		//戻るボタンのボタン設定
		m_backKeyOption.onTapBack.AddListener(() => { OnClose(m_closeButton.gameObject); });
	}
}
