using UnityEngine;
using UnityEngine.UI;


namespace Scramble.Game.Common
{
	/// <summary>
	/// WebViewの起動ボタン
	/// </summary>
	public class WebViewButton : MonoBehaviour
	{
		/// <summary>
		/// WebView起動方法 enum
		/// </summary>
		public enum WebViewType
		{
			/// <summary> ブラウザでページを開く </summary>
			Browser,

			/// <summary> ゲーム内のウィンドウでページを開く </summary>
			Window,
		}

		/// <summary>
		/// WebView起動方法
		/// </summary>
		[SerializeField] private WebViewType m_type;

		/// <summary>
		/// 開くページ URL ID
		/// </summary>
		[SerializeField] private WebViewWindow.eUrlId m_page;

		/// <summary>
		/// セットアップが終わったかどうか
		/// </summary>
		private bool m_isSetup = false;

        void Start()
		{
			// Both Start and OnEnable call Setup; the flag inside keeps the listener from being
			// added twice.
			this.Setup();
		}

		void OnEnable()
		{
			this.Setup();
		}

		private void Setup()
		{
			// 2重実行対策
			if (m_isSetup)
			{
				return;
			}
			// Set before the Button check, so a missing Button is never looked up again.
			m_isSetup = true;

			// ボタンにイベントをセットする
			Button button = this.GetComponent<Button>();

			if (button == null)
			{
				return;
			}

			button.onClick.AddListener(this.OnClickButton);
		}

		private void OnClickButton()
		{
			WebViewWindow webViewWindow = WebViewWindow.Instance;
			// Called on every click; it is expected to be safe to repeat.
			webViewWindow.Setup();

			switch(m_type)
			{
				case WebViewType.Browser:
					StartCoroutine(webViewWindow.OpenByBrowser(m_page));
					break;

				case WebViewType.Window:
					// Runs on this button's MonoBehaviour, so disabling or destroying the button
					// stops the coroutine.
					StartCoroutine(webViewWindow.VisibleWindow(m_page, null));
					break;
			}
		}
    }
}
