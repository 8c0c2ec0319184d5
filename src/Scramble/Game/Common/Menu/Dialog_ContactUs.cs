/*
 * Offers contact and feedback entry points. Opening sets up the shared web view window, and each
 * of the two buttons sets it up again before starting a coroutine that shows the page for its own
 * URL id, without closing this dialog. Only the close button closes the dialog. Both page
 * coroutines run on this component, since StartCoroutine is called on the dialog itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.InGame;
using Scramble.Lib;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Common.Menu
{
	/// <summary>お問い合わせ・ご意見ダイアログ</summary>
	public class Dialog_ContactUs : DialogBase
	{
		/// <summary>閉じるボタン</summary>
		[SerializeField] private Button m_closeButton;

		/// <summary>お問い合わせボタン</summary>
		[SerializeField] private Button m_contactusButton;

		/// <summary>ご意見ボタン</summary>
		[SerializeField] private Button m_opinionsButton;

		void Start()
		{
			
		}

		public void Open()
		{
			// 閉じるボタンイベント登録
			m_closeButton.onClick.AddListener(() =>
			{
				OnClose(m_closeButton.gameObject);
			});
			// お問い合わせボタンのイベントを設定
			m_contactusButton.onClick.AddListener(OnTapContactUsButton);
			// ご意見ボタンのイベントを設定
			m_opinionsButton.onClick.AddListener(OnTapOpinionsButton);

            //WebView初期設定
            WebViewWindow.Instance.Setup();
			// Dialogのオープン処理開始
			Init();
		}

		/// <summary>お問い合わせボタンを押した時の処理</summary>
		private void OnTapContactUsButton()
		{
            //WebView初期設定
            WebViewWindow.Instance.Setup();
            //contactUsのwebViewを表示する
            StartCoroutine(WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.ContactUs));
        }

		/// <summary>ご意見ボタンを押した時の処理</summary>
		private void OnTapOpinionsButton()
		{
            //WebView初期設定
            WebViewWindow.Instance.Setup();
            //Opinionsのwebviewを表示する
            StartCoroutine(WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.Opinions));
        }


	}
}
