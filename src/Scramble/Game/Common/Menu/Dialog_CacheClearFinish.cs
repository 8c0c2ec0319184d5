/*
 * Reports that the cache clear has finished. Open replaces every back-button listener, then routes
 * both back and the close button to one handler that, when a callback is given, runs it after the
 * dialog closes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib;

namespace Scramble.Game.Common.Menu
{
	/// <summary>リソースキャッシュクリア終了</summary>
	public class Dialog_CacheClearFinish : DialogBase
	{
		/// <summary>閉じるボタン</summary>
		[SerializeField] private Button m_closeButton;

		void Start()
		{
		}

		public void Open(Action callback)
		{
			// バックボタンイベントの初期化
			BackEventOptionBase.onTapBack.RemoveAllListeners();

			// 閉じるイベント登録
			BackEventOptionBase.onTapBack.AddListener(() => OnTapCloseButton(callback));

			m_closeButton.onClick.AddListener(
				() => OnTapCloseButton(callback));

			// オープン処理開始
			Init();
		}

		/// <summary>閉じるボタンをクリック</summary>
		private void OnTapCloseButton(Action callback)
		{
			// A null callback leaves whatever close callback is already set.
			if (callback != null)
			{
				OnCloseCompleteCallback = callback;
			}

			this.OnClose(m_closeButton.gameObject);
		}
	}

}
