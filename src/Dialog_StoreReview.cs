/*
 * Asks the player for a store review with three choices. Declining saves the review state and
 * closes. Later closes without saving. Reviewing opens the store page in a web view, saves the
 * review state once that call returns, and closes with a thank-you dialog queued.
 */
using CommonLib;
using CommonLib.UI.UGUILibrary;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

/// <summary>
/// ストアレビュー画面
/// </summary>
public class Dialog_StoreReview : DialogBase
{
	[SerializeField] private Button m_notReviewButton;		// レビューしないボタン
	[SerializeField] private Button m_afterReviewButton;		// レビュー後にするボタン
	[SerializeField] private Button m_playReviewButton;		// レビューするボタン

	APIConfigResponseData m_configData;

	private void Start()
	{
	}

	public void Open(APIConfigResponseData configData)
	{
		// Kept for OpenWebview, which reads the review URL from it.
		m_configData = configData;

		// ボタン設定
		m_notReviewButton.onClick.AddListener(() => { StoreReviewData.SaveStoreReviewData(); OnClose(m_notReviewButton.gameObject); });
		m_afterReviewButton.onClick.AddListener(() => { OnClose(m_afterReviewButton.gameObject); });
		m_playReviewButton.onClick.AddListener(() => { StartCoroutine(OpenWebview()); });

		this.Init();
	}

	/// <summary>
	/// ストアレビュー画面表示
	/// </summary>
	IEnumerator OpenWebview()
	{
		WebViewWindow.Instance.Setup();

		string url = m_configData.store_review_url;
		// Waits until the web view call completes before saving and closing.
		yield return WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.StoreReview, url);

		StoreReviewData.SaveStoreReviewData();
		// Assigned before OnClose so the thank-you dialog appears after this dialog finishes
		// closing.
		OnCloseCompleteCallback = () => {
			CommonLib.UI.UGUILibrary.DialogCommon dlg = ScrambleDialogUtil.ShowCommonDialog_Simple(
				"ストア評価", "ストア評価が完了しました。\nご協力ありがとうございます。", "ＯＫ", null);
			dlg.SetMessageAnchor(TextAnchor.MiddleCenter);
		};
		OnClose(m_playReviewButton.gameObject);
	}
}
