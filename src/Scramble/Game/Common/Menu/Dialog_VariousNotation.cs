/*
 * Lists legal notices: three buttons open web views by URL id, and a fourth opens the rights
 * dialog. m_isOpenWebView is set when a web view starts and cleared when its coroutine resumes,
 * and Close ignores both the back key and the close button while the flag is set.
 */
using UnityEngine;
using System.Collections;
using Norberex.BaseSystem.Scene;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.Common.Menu
{
	public class Dialog_VariousNotation : DialogBase 
	{
        [SerializeField]
		private UnityEngine.UI.Button m_closeButton;
		[SerializeField]
		private UnityEngine.UI.Button[] m_notationButtonList;

		private bool m_isOpenWebView;

		void Start()    
		{

		}

		public void Open()
		{
            // Clears every listener on the shared static back event, including other dialogs'
            // listeners, so only this dialog's Close responds.
            BackEventOptionBase.onTapBack.RemoveAllListeners();
            BackEventOptionBase.onTapBack.AddListener(Close);
            
            m_closeButton.onClick.AddListener(Close);

			// The button array needs at least four entries, in this order.
			m_notationButtonList[0].onClick.AddListener (ShowFundSettlement);			// 【資金決済法に基づく表示】
			m_notationButtonList[1].onClick.AddListener (ShowCommercialTransactions);	// 【特定商取引法に基づく表示】
			m_notationButtonList[2].onClick.AddListener (ShowTermOfUse);				// 利用規約
			m_notationButtonList[3].onClick.AddListener (() => ScrambleDialogUtil.ShowDialog_RightsExpression());	// 権利表記

			Init ();
		}

		private void Close()
		{
			if(m_isOpenWebView == true)
				return;
			
			OnClose(m_closeButton.gameObject);
		}

		//Webビュー関連
		private void ShowFundSettlement()
		{
			m_isOpenWebView = true;
			StartCoroutine(ShowFundSettlementCR());
		}

		private IEnumerator ShowFundSettlementCR()
		{
			// Resumes only when the DispWebView enumerator has completed, and only then is the
			// flag cleared.
			yield return WebViewWindow.Instance.DispWebView(WebViewWindow.eUrlId.ShopShikin, "settlement");
			m_isOpenWebView = false;
		}

		private void ShowCommercialTransactions()
		{
			m_isOpenWebView = true;
			StartCoroutine(ShowCommercialTransactionsCR());
		}

		private IEnumerator ShowCommercialTransactionsCR()
		{
			yield return WebViewWindow.Instance.DispWebView(WebViewWindow.eUrlId.ShopTokusyo, "trade");
			m_isOpenWebView = false;
		}

		private void ShowTermOfUse()
		{
			m_isOpenWebView = true;
			StartCoroutine(ShowTermOfUseCR());
		}

		private IEnumerator ShowTermOfUseCR()
		{
			yield return WebViewWindow.Instance.DispWebView(WebViewWindow.eUrlId.TermOfUse, "contract");
			m_isOpenWebView = false;
		}
	}
}
