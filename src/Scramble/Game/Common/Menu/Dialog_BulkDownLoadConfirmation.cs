/*
 * Asks the player to confirm a bulk download. NO and the back button only close the dialog, while
 * YES closes it and then opens the download dialog.
 */
using Norberex.BaseSystem.Scene;
using Scramble.InGame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Api;
using Scramble.Lib;

namespace Scramble.Game.Common.Menu
{
	/// <summary>一括ダウンロード(確認、一括ダウンロードが出来る全てをタッチしたら出てくる。)</summary>
	public class Dialog_BulkDownLoadConfirmation : DialogBase
	{
		/// <summary>ＮＯボタン</summary>
		[SerializeField] private Button m_noButton;

		/// <summary>ＹＥＳボタン</summary>
		[SerializeField] private Button m_yesButton;

		void Start()
		{
		}

		public void Open()
		{
			// ＮＯボタンイベント登録
			m_noButton.onClick.AddListener(() => OnClose(m_noButton.gameObject));

			// バックボタンイベント登録
			BackEventOptionBase.onTapBack.AddListener(() => OnClose(m_noButton.gameObject));

			// ＹＥＳボタンイベント登録
			m_yesButton.onClick.AddListener(OpenBulkDownLoad);

			// オープン処理開始
			Init();
		}

		/// <summary>一括ダウンロード</summary>
		private void OpenBulkDownLoad()
		{
			// クローズ後に一括ダウンロードダイアログを表示する
			OnCloseCompleteCallback = () =>
			{
				// Set before OnClose so the download dialog is opened from the close-complete step
				// rather than over this one.
				ScrambleDialogUtil.ShowDialog_BulkDownLoad();
			};

			// ＹＥＳを呼び出して、自身を消す
			OnClose(m_yesButton.gameObject);
		}
	}
}
