/*
 * Wraps one WebViewObject and drives loading it into a sized area of the screen. Setup initialises
 * it once. LoadWebView skips empty or already shown URLs, hides the current page and checks the
 * connection. LoadWebViewObject then clears the cache, re-initialises with a JS bridge, injects a
 * load/click listener, sets margins and loads by GET or POST, waiting for a loaded signal or the
 * 15-second timeout. m_isLoaded and m_isLoadError are shared by the native LoadedCallback, the JS
 * JSCallBack and the timeout coroutine. CloseWebView empties the current URL so the same page can
 * be loaded again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Http;

namespace Scramble.Lib.WebView
{
	/// <summary>
	/// WebViewの管理マネージャ
	/// </summary>
    public class WebViewManager : MonoBehaviour
    {
		/// <summary>
		/// WebViewの処理。
		/// </summary>
		[SerializeField] private WebViewObject m_webViewObject = null;

		/// <summary>
		/// WebViewの表示領域
		/// </summary>
		[SerializeField] private RectTransform m_webViewAreaRect = null;

		/// <summary>
		/// WebViewの表示領域
		/// </summary>
		[SerializeField] private CanvasScaler m_webViewAreaCanvas = null;

		/// <summary>
		/// デバッグ用 WebView表示テスト領域
		/// </summary>
		[SerializeField] private RectTransform m_testWebViewTrans = null;

		/// <summary>
		/// デバッグ用 WebView表示テスト領域 表示するテクスチャ
		/// </summary>
		[SerializeField] private Image m_testWebViewImage = null;

		/// <summary>
		/// ロード時の時間切れ時間
		/// </summary>
		private const float LOAD_TIMEOUT_TIME = 15f;

		/// <summary>
		/// データ設定したかどうか。
		/// </summary>
		private bool m_isSetObject = false;

		/// <summary>
		/// JS側で呼ばれるコールバック関数
		/// </summary>
		private System.Action<string> m_jsCallbackFunction = null;

		/// <summary>
		/// 現在開いているページのURL
		/// </summary>
	    private string m_nowShowPageUrl = string.Empty;

		/// <summary>
		/// isLoaded添加
		/// </summary>
		private bool m_isLoaded = false;

		/// <summary>
		/// isLoadError添加
		/// </summary>
		private bool m_isLoadError = false;

		/// <summary>
		/// WebView全開きか
		/// </summary>
		public static bool m_canReceiveBackkeyInput = true;

		/// <summary>
		/// セットアップ。
		/// WebViewで表示するGameObjectの作成
		/// </summary>
		public void Setup()
		{
			// 多重実行防止
			if (m_isSetObject)
			{
				return;
			}
			// The flag is raised before the null check and lowered again when m_webViewObject is
			// missing, so a later Setup call tries again instead of being blocked for good.
			m_isSetObject = true;

			// WebViewObjectが登録されていない場合はデータ設定したことにしない
			if (m_webViewObject == null)
			{
				m_isSetObject = false;
			}

			// データの設定はしない（初期化時に一度だけ行う）
			if (false == m_isSetObject)
			{
				return;
			}

			// 初期化処理
			m_webViewObject.Init(null, false);
		}

		public void ClearCashe()
		{
			m_webViewObject.ClearCashe(true);
		}


		/// <summary>
		/// JS側で呼ばれるコールバック のセット 
		/// WebView表示前に設定する必要あり
		/// </summary>
		public void SetJSCallback(System.Action<string> callbackFunction)
		{
			// Replaces any earlier callback rather than adding to it; passing null stops
			// forwarding, while JSCallBack still sets m_isLoaded on "load".
			m_jsCallbackFunction = callbackFunction;
		}


		/// <summary>
		/// WebViewの表示状態を設定を行う
		/// </summary>
		/// <param name="visibility"> 表示する場合true</param>
		public void SetVisibilityWebView(bool visibility)
		{
			m_webViewObject.SetVisibility(visibility);
		}


		/// <summary>
		/// ブラウザでページを開く
		/// </summary>
		/// <param name="url"> 開くページのURL </param>
		/// <param name="postData"> POSTで送るデータ </param>
		public IEnumerator OpenByBrowser(string url , Dictionary<string , string> postData = null)
		{
			// URLが指定されていない場合は何もしない
			if (url.Length == 0)
			{
				// An empty string ends the coroutine without opening anything; otherwise the URL
				// goes straight to the system browser through Application.OpenURL in the same
				// frame.
				yield break;
			}

			Application.OpenURL(url);
		}

		private string MakeGetUrlByPostData(string url , Dictionary<string , string> postData)
		{
			// Null or empty post data leaves the URL unchanged; otherwise a URL without '?' gets
			// one, followed by the pairs from MakeGetStringByPostData, so {a:1, b:2} appends
			// "a=1&b=2".
			if (postData == null || 0 >= postData.Count)
			{
				return url;
			}

			// ?が入ってなければ入れて置く
			if (false == url.Contains("?"))
			{
				url += "?";
			}

			// Postデータを文字列に変換してURLに付与する
			url += this.MakeGetStringByPostData(postData);

			return url;
		}

		private string MakeGetStringByPostData(Dictionary<string , string> postData)
		{
			string postStr = string.Empty;

			if (postData == null)
			{
				return postStr;
			}

			// Pairs are joined in the dictionary's enumeration order and appended as they are,
			// with no escaping; {x:"1", y:"2"} gives "x=1&y=2", and an empty dictionary gives an
			// empty string.
			foreach(KeyValuePair<string , string> pair in postData)
			{
				// 設定済みならパラメーター同士の結合に「&」を入れておく
				if (0 < postStr.Length)
				{
					postStr += "&";
				}

				// Post用に「キー=データ1&キー2=データ」の形式の文字列を作る
				postStr += pair.Key + "=" + pair.Value;
			}

			return postStr;
		}

		/// <summary>
		/// URLに設定したWebページを表示する
		/// </summary>
		/// <returns></returns>
		public IEnumerator LoadWebView(string url, Dictionary<string , string> postData = null)
		{
			// URLが指定されていない場合は何もしない
			if (url.Length == 0)
			{
				yield break;
			}

			// 開いているURLと同じなら何もしない
			if (m_nowShowPageUrl == url)
			{
				// Asking for the URL already shown does nothing; only CloseWebView empties
				// m_nowShowPageUrl, which lets the same page load again.
				yield break;
			}
			
			
			// 現在ページが開いている場合は外す
	        if (m_nowShowPageUrl.Length > 0)
	        {
				m_webViewObject.SetVisibility(false);
	        }


			// 現在開いているURLを更新しておく
			m_nowShowPageUrl = url;


			// ネットに接続してない場合は接続確認する
			if (false == HttpManager.Instance.IsConectionOK)
			{
				// When HttpManager reports no connection, this coroutine waits for its connection
				// check to finish before going on to load.
				yield return HttpManager.Instance.StartCoroutine(HttpManager.Instance.CheckNetworkConnectionSetting());
			}


			// WebViewObjectの設定と表示処理を行う
			yield return this.LoadWebViewObject(url, postData);
		}



		/// <summary>
		/// WebView表示状態にしておく
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="postData">Post data.</param>
		private IEnumerator LoadWebViewObject(string url , Dictionary<string , string> postData = null)
		{
			// キャッシュを消す
			this.ClearCashe();


			// WebViewの初期設定
			m_webViewObject.Init(new System.Action<string>((str) => { this.JSCallBack(str); }), false);


	        // Re-initialising with this lambda routes every Unity.call message from the page into
	        // JSCallBack; the script below sends "load" once the window has loaded and "clicked"
	        // on each click.
	        yield return new WaitForSeconds(0.1f);


			// ページ表示処理が終わった時に呼ばれるスクリプトを設定する
			m_webViewObject.EvaluateJS("window.addEventListener('load', function() {   Unity.call('load');   window.addEventListener('click', function() {       Unity.call('clicked');   }, false);}, false);");

			// Both flags are cleared before loading, so the WaitUntil below ends only on a signal
			// for this load: "finished" from LoadedCallback, "load" from JSCallBack, or
			// LoadedCallbackTimeout.
			m_isLoaded = false;
			m_isLoadError = false;

			// WebViewの表示領域を指定
			SetMargin(m_webViewObject);


			// NativeViewのページを開くことが成功した時に呼ばれる処理を設定する
			m_webViewObject.LoadedCallBack = new System.Action<string>(LoadedCallback);


			// 表示するページのURLを決定する
			string postStr = this.MakeGetStringByPostData(postData);

			// URLを設定してページを開く
			if (string.IsNullOrEmpty(postStr) == true)
			{
				// An empty post string, from null or empty postData, loads by plain GET; otherwise
				// the "key=value&..." string goes as the POST body through LoadPostURL.
				m_webViewObject.LoadURL(url);
			}
			else
			{
				m_webViewObject.LoadPostURL(url , postStr);
			}


	        // 15秒経ったら失敗したことにする
	        StartCoroutine(LoadedCallbackTimeout());


	        // Blocks until one of the three sources sets m_isLoaded, so the wait ends at most
	        // about 15 s after the timeout starts, followed by a last 0.1 s pause.
	        yield return new WaitUntil(() => m_isLoaded);


	        yield return new WaitForSeconds(0.1f);
		}

		private IEnumerator LoadedCallbackTimeout()
		{
			yield return new WaitForSeconds(LOAD_TIMEOUT_TIME);
			// A timeout marks the load as both finished and failed, which releases the WaitUntil
			// in LoadWebViewObject; if a callback already set m_isLoaded, nothing changes.
			if (false == m_isLoaded)
			{
				m_isLoaded = true;
				m_isLoadError = true;
			}
		}


		/// <summary>
		/// WebViewを開くことが成功した時に呼ばれるコールバック
		/// </summary>
		/// <param name="str"></param>
		public void LoadedCallback(string str)
		{
			// ページ表示開始
			if (str == "started")
			{
				// Each status is checked on its own: "started" clears the error flag, "error" sets
				// it, and only "finished" ends the wait; any other string is ignored.
				m_isLoadError = false;
			}

			// ページ表示失敗
			if (str == "error")
			{
				m_isLoadError = true;
			}

			// ページ表示成功
			if (str == "finished")
			{
				m_isLoaded = true;
			}
		}


		/// <summary>
		/// JS側で呼ばれるコールバック
		/// </summary>
		/// <param name="str"></param>
		public void JSCallBack(string str)
		{
			// JSページが開かれた
			if (str == "load")
			{
				// "load" counts as loaded even when LoadedCallback never reports "finished"; every
				// message, "load" and "clicked" included, is then passed to the registered
				// callback.
				m_isLoaded = true;
			}


			// コールバック関数が登録されていない場合は中断する
			if (null == m_jsCallbackFunction)
			{
				return;
			}

			// ページが開いた時の処理
			m_jsCallbackFunction(str);
		}

        /// <summary>
        /// WebView描画領域を設定する。
        /// </summary>
        private void SetMargin(WebViewObject target)
        {
			// WebViewエリア位置指定がnullならば端いっぱいにWebViewページを開く
			if (m_webViewAreaRect == null)
			{
				// With no area rect the view gets zero margins on every side and fills the screen.
				target.SetMargins(0, 0, 0, 0);
				return;
			}


            Vector3 position = m_webViewAreaRect.localPosition;
            Vector2 rect = m_webViewAreaRect.sizeDelta;
            Vector2 size = m_webViewAreaCanvas.referenceResolution;

            //Canvasを1136x640設定にした為、SizeDeltaを元に算出しています。
            float left = (size.x - rect.x) / 2 + position.x;
            float right = (size.x - rect.x) / 2 - position.x;
            float bottom = (size.y - rect.y) / 2 - position.y;
            float top = (size.y - rect.y) / 2 + position.y;

            //Screen解像度を640:1136設定に変換する為の調整
            float screenScaleX = Screen.width / size.x;
            float screenScaleY = Screen.height / size.y;
            left = left * screenScaleX;
            right = right * screenScaleX;
            bottom = bottom * screenScaleY;
            top = top * screenScaleY;


            // Canvas.ScreenSpaceはユーザが設定した値を参照している
            if (screenScaleX < screenScaleY)
            {
                float aspect = size.y / size.x;
                float addSpace = Screen.height - Screen.width * aspect;
                bottom += addSpace / 2;
                top += addSpace / 2;
            }
            else
            {
                float aspect = size.x / size.y;
                float addSpace = Screen.width - Screen.height * aspect;
                left += addSpace / 2;
                right += addSpace / 2;
            }


            // これはビューワー起動時のWebが見れなかったことの対応
            float ads = Screen.width / 640f;

            // スマホの狭い方に高さを合わせる
            if (ads >= Screen.height / 1136f)
            {
                // ads is the smaller of the width scale against 640 and the height scale against
                // 1136; for a 1080x1920 screen, 1080/640 = 1.6875 is below 1920/1136 ≈ 1.690, so
                // ads stays 1.6875.
                ads = Screen.height / 1136f;
            }



			// Loads the saved options so that the image quality setting chooses resR; a value
			// outside the four listed cases keeps HighestResoluion.
			OptionSettings.LoadOrCreateDefault();
			float resR = QualitySettings.QualityResolutionList.HighestResoluion;
			switch (OptionSettings.Data.m_imageQuality)
			{
				case (int)QualitySettings.QualityList.HIGH:
					resR = QualitySettings.QualityResolutionList.HighWebview;
					break;
				case (int)QualitySettings.QualityList.MIDDLE:
					resR = QualitySettings.QualityResolutionList.MiddleWebview;
					break;
				case (int)QualitySettings.QualityList.LOW:
					resR = QualitySettings.QualityResolutionList.LowWebview;
					break;
				case (int)QualitySettings.QualityList.LOWEST:
					resR = QualitySettings.QualityResolutionList.LowestWebview;
					break;
			}

            // Viewの大きさを設定
			Vector2 viewSize = new Vector2(600 * ads * resR , 900 * ads * resR);
			// The margins passed on centre a 600x900 view scaled by ads and resR; with 1080x1920,
			// ads 1.6875 and resR 1 the view is 1012.5x1518.75, giving left and right 33.75,
			// bottom 190.625 and top 210.625, cast to 33, 190, 33 and 210.
			left = (Screen.width - viewSize.x) / 2f;
			right = left;
			bottom = (Screen.height - viewSize.y) / 2f - 10;
			top = (Screen.height - viewSize.y) / 2f + 10;

            // Webページを開く
            target.SetMargins(((int)left), ((int)bottom), ((int)right), ((int)top));
        }

		/// <summary>
		/// WebViewの表示をやめる
		/// </summary>
		public void CloseWebView()
		{
			// URLを空にしておく
			m_nowShowPageUrl = string.Empty;

			// 表示しているページを閉じる
			m_webViewObject.StopLoading();
			m_webViewObject.ClearCashe(true);
			m_webViewObject.RemoveNativeWebviewObject();

	        // Stopping, cache clearing and removing the native object always run; when the view is
	        // already hidden the method returns before SetVisibility(false) and GC.Collect.
	        if (false == m_webViewObject.GetVisibility())
	        {
	            return;
	        }

	        m_webViewObject.SetVisibility(false);

			// メモリの解放
			System.GC.Collect();
		}

		// アプリケーション終了時にCookieを削除する
		void OnApplicationQuit()
		{
			// The Unity object check skips cookie removal when the WebViewObject is missing or
			// destroyed.
			if (m_webViewObject)
			{
				m_webViewObject.RemoveAllCookies();
			}
		}
    }
}
