/*
 * Shows the bulk download error dialog. Stop and the back button both close it, while retry opens
 * a new download dialog straight away without closing this one. Nothing is set in
 * OnCloseCompleteCallback, so closing leads to no further dialog; the base open sequence starts
 * after all three handlers are registered.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Lib;

namespace Scramble.Game.Common.Menu
{
	/// <summary>一括ダウンロード(エラー)</summary>
	public class Dialog_BulkDownLoadError : DialogBase
	{
		/// <summary>中止するボタン</summary>
		[SerializeField] private Button m_interruptionButton;

		/// <summary>もう一回ボタン</summary>
		[SerializeField] private Button m_retryButton;

		void Start()
		{
		}

		public void Open()
		{
			// 中止ボタンイベント登録
			m_interruptionButton.onClick.AddListener(() =>
			{
				// このダイアログを閉じる
				OnClose(m_interruptionButton.gameObject);
			});
			// バックボタンが押されたときに非表示にする
			BackEventOptionBase.onTapBack.AddListener(() =>
			{
				// このダイアログを閉じる
				OnClose(m_interruptionButton.gameObject);
			});
			// もう一回ボタンイベント登録
			m_retryButton.onClick.AddListener(() =>
			{
				// もう1度一括ダウンロードダイアログを表示する
				ScrambleDialogUtil.ShowDialog_BulkDownLoad();
			});
			// オープン処理開始
			Init();
		}
	}
}
