/*
 * Holds a web view's placement and a persistent manager that shows and hides it. WebViewRectTrans
 * captures a RectTransform's position, size and pivot and converts them to WebViewMargin screen
 * margins; the manager feeds its margin field and start URL to a WebViewObject on open and only
 * hides it on close. The manager is a scene-persistent singleton: Awake keeps the first instance
 * and destroys later ones, and Instance falls back to a scene search.
 */
using UnityEngine;
using System;


namespace Scramble.Legacy.WebView
{
    [Serializable]
    public struct WebViewMargin
    {
        public int top;
        public int left;
        public int right;
        public int bottom;

        /// <summary>
        /// Parameters come as left, top, right, bottom, not in field order; OpenWebView passes them
        /// to SetMargins in that same order.
        /// </summary>
        public WebViewMargin(int _left, int _top, int _right, int _bottom) {
            left = _left;
            top = _top;
            right = _right;
            bottom = _bottom;
        }
    };

    [Serializable]
    public struct WebViewRectTrans
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public float pivotX;
        public float pivotY;

        public WebViewRectTrans(int _x, int _y, int _width, int _height, float _pivotX, float _pivotY) {
            x = _x;
            y = _y;
            width = _width;
            height = _height;
            pivotX = _pivotX;
            pivotY = _pivotY;
        }

        public WebViewRectTrans(RectTransform _transform) {
            // Values are truncated to int, e.g. an anchored x of 10.7 becomes 10.
            x = (int)(_transform.anchoredPosition.x);
            y = (int)(_transform.anchoredPosition.y);
            width = (int)(_transform.sizeDelta.x);
            height = (int)(_transform.sizeDelta.y);
            pivotX = _transform.pivot.x;
            pivotY = _transform.pivot.y;
        }

        public WebViewMargin ToMargin()
        {
            WebViewMargin margin;

            //左下に拡大するように直したもの
            int pixelWidth = Screen.width;
            int pixelHeight = Screen.height;

            // pixelWidth and pixelHeight are the screen size itself, so both integer divisions
            // give 1.
            float heightScale = Screen.height / pixelHeight;
            float widthScale = Screen.width / pixelWidth;

            float pivotYAdjust = pixelHeight * (1 - pivotY);
            float pivotXAdjust = pixelWidth * (1 - pivotX);

            // With pivot 0.5 the pivot term is half the screen, so x = y = 0 gives all margins 0
            // (full screen); y = 100 then gives top -100 and bottom 100. width and height are not
            // read here.
            margin.top = (int)(heightScale * ((pixelHeight * 0.5f) - pivotYAdjust - y));
            margin.right = (int)(widthScale * ((pixelWidth * 0.5f) - pivotXAdjust - x));
            margin.bottom = (int)(heightScale * ((pixelHeight * 0.5f) - pivotYAdjust + y));
            margin.left = (int)(widthScale * ((pixelWidth * 0.5f) - pivotXAdjust + x));

            return margin;
        }
    };

    // ブラウザ機能を持ったマネージャクラス
    // シーンを読み込んでも保持しておくために、シングルトンにしている
    public class WebViewManager_back : MonoBehaviour
    {

        [SerializeField]
        private WebViewObject webViewObject;
        [SerializeField]
        private WebViewMargin margin;
        [SerializeField]
        private WebViewRectTrans rectTrans;
        [SerializeField]
        private bool isShowWebView;
        [SerializeField]
        private string openTopURL = "https://www.google.co.jp/"; // 開始URL

        private static WebViewManager_back _instance = null;

        public WebViewMargin Margin
        {
            get { return margin; }
            set { margin = value; }
        }

        public WebViewRectTrans RectTrans
        {
            get { return rectTrans; }
            set { rectTrans = value; }
        }

        public string OpenTopURL {
            get { return openTopURL; }
            set { openTopURL = value; }
        }

        public bool IsShowWebView {
            get { return isShowWebView; }
        }

        public static WebViewManager_back Instance
        {
            get
            {
                if( _instance == null )
                {
                    _instance = (WebViewManager_back)FindObjectOfType(typeof(WebViewManager_back));
                    if( _instance == null )
                    {
                        // Throws rather than returning null when no manager exists in the scene.
                        throw new Exception( "WebViewManagerオブジェクトがシーン中に存在しません" );
                    }
                }
                return _instance;
            }
        }

        void Awake()
        {
            // A second manager, e.g. from reloading a scene that holds one, destroys itself so the
            // first one keeps its state.
            if (_instance != null && _instance != this) {
                Destroy(gameObject);
                return;
            }
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            if (webViewObject == null)
                return;
        }

        /// <summary>
        /// open the web view
        /// </summary>
        public void OpenWebView() {
            // isShowWebView is serialized, so a true value set in the Inspector makes the first
            // open do nothing.
            if (isShowWebView)
                return;
            // Init runs on every open, since CloseWebView only hides the view.
            webViewObject.Init(null, false);
            webViewObject.SetMargins(margin.left, margin.top, margin.right, margin.bottom);
            webViewObject.LoadURL(openTopURL);
            webViewObject.SetVisibility(true);
            isShowWebView = true;
        }

        /// <summary>
        /// close the web view
        /// </summary>
        public void CloseWebView() {
            if (isShowWebView == false)
                return;
            webViewObject.SetVisibility(false);
            isShowWebView = false;
        }
    }
}
