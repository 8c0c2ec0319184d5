/*
 * Top-level gacha page: the category banner chooses a gacha id, and ChangePage refreshes the title
 * image, the rate button, the roll buttons and the appeal movie for it. Setup builds the banner
 * only on a first load; a reload keeps the current id.
 */
using UnityEngine;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Game.Common;
using System;
using Scramble.Game.Gacha.Popup;
using System.Collections.Generic;

namespace Scramble.Game.Gacha.Top
{
    public class GachaPage : MonoBehaviour
    {
        [SerializeField]
        private GachaCategoryBanner m_categoryBanner;
        [SerializeField]
        private GachaAppealMovie m_appealMovie;
        [SerializeField]
        private ScrambleImage m_titleImage;
        [SerializeField]
        private GachaButton m_button;
        [SerializeField]
        private MenuParts_ButtonSwitch m_ratioBtn;

        private Action<int, int> m_onRollCB;
        private int m_nowId;

        public void Setup(GachaMasterData[] datas, int openGachaId, Action<int, int> onRollCB, bool isReload)
        {
            m_onRollCB = onRollCB;

            if (!isReload)
            {
                // Banner Setup reports the first id right away, so on a first load ChangePage runs
                // for datas[0] before the call below.
                m_categoryBanner.Setup(datas, (int id) =>
                {
                    ChangePage(id);
                });
            }

            if (datas == null || datas.Length == 0)
            {
                return;
            }

            var gachaId = isReload ? m_nowId : datas[0].id;
            // A nonzero openGachaId takes priority and also scrolls the banner to that gacha.
            if (openGachaId != 0)
            {
                gachaId = openGachaId;
                m_categoryBanner.SetDefaultBanner(openGachaId);
            }
            ChangePage(gachaId, isReload);
        }

        private void ChangePage(int gachaId, bool isReload = false)
        {
            // Stored so that a reload reopens the same gacha.
            m_nowId = gachaId;

            var data = GachaMasterData.GetWithId(gachaId);

            SetTitle(data.button_image_url);
            SetRatioBtn(data.webview_url);
            m_button.Setup(data, m_onRollCB);
            m_appealMovie.Setup(data);
        }

        private void SetTitle(string path)
        {
            var assetManager = AssetManager.Instance;
            var sprite = assetManager.GetAsset("singleassets/banner_gacha_header" + path, typeof(Sprite)) as Sprite;
            m_titleImage.SetSprite(sprite);
        }

        private void SetRatioBtn(string url)
        {
            // The rate button opens the detail webview for this gacha's url.
            m_ratioBtn.SetOnListener(() =>
            {
                StartCoroutine(OpenWebView(url));
            });
        }

        private System.Collections.IEnumerator OpenWebView(string url)
        {
            WebViewWindow webView = WebViewWindow.Instance;

            webView.Setup();

            // Opens the window with the GachaDetail id, then waits until the window reports
            // closed.
            yield return webView.VisibleWindow(WebViewWindow.eUrlId.GachaDetail, url);

            yield return new WaitUntil(() => webView.m_isOpenWindow == false);
        }
    }
}
