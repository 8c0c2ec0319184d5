/*
 * Shows one banner entry: it parses a numeric id from the movie path, plays that card's movie,
 * wires a detail popup button and an optional browser button, and keeps its rect inset vertically
 * every frame. GachaAppealMovie instantiates it, calls Setup once and polls loading until the
 * movie plays.
 */
using UnityEngine;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;
using Scramble.Game.Sound;
using Scramble.Game.Gacha.Popup;

namespace Scramble.Game.Gacha.Top
{
    public class GachaAppealMovieParts : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_transform;
        [SerializeField]
        private float m_pos;

        [SerializeField]
        private UnityEngine.UI.Button m_detailBtn;
        [SerializeField]
        private UnityEngine.UI.Button m_movieBtn;


        [SerializeField]
        private MovieAttacher m_movie;

        /// <summary>
        /// 動画読み込み中か
        /// </summary>
        public bool loading
        {
            get
            {
                // True in every state other than Playing, so the owner waits until playback has
                // actually begun.
                return m_movie.status != CriMana.Player.Status.Playing;
            }
        }

        [SerializeField]
        private GameObject m_animObj;
        public bool SetActiveAnim { set { m_animObj.SetActive(value); } }

        #region Public Method

        public void Setup(string moviePath, string url = "")
        {
            //サーバー上のパスにサーバー側でホストしている画像がいると
            //ファイル名がかぶって、サーバー側のする画像がダウンロードされないので
            //対策で[ID]_[アドレス]という形式で対策を入れた
            int id = 0;
            // Only the part before the first underscore is read: "12_banner" gives id 12, and "34"
            // gives 34; int.Parse throws on text that is not a number.
            if (moviePath.Contains("_"))
            {
                string[] kind = moviePath.Split('_');
                id = int.Parse(kind[0]);
            }
            else
            {
                id = int.Parse(moviePath);
            }

            SetDetailBtn(id);
            SetMovie(id);
            SetWebView(url);
        }
        #endregion

        #region Private Method

        private void SetDetailBtn(int id)
        {
            // Old listeners are removed first, so the popup and the sound are bound once per
            // Setup.
            m_detailBtn.onClick.RemoveAllListeners();
            m_detailBtn.onClick.AddListener(() =>
            {
                GachaServantDetailPopup.Instance.Setup(id,true);
            });
            // The sound resource is looked up once here and captured by the listener.
            SoundResource se = SoundNameList.GetResource(m_detailBtn.GetComponent<ButtonSetSe>().GetSE());
            m_detailBtn.onClick.AddListener(() =>
            {
                SoundSystem.instance.Play(se);
            });
        }

        private void SetMovie(int id)
        {
            // For id 12 this gives "Card/card_12_l_movie.usm".
            string fileName = string.Format("Card/card_{0}_l_movie.usm", id);
            m_movie.PlayMovie(ResourceFile.GetFilePath(fileName));
        }

        private void SetWebView(string url)
        {
            // Only the exact empty string hides the button and skips wiring.
            m_movieBtn.gameObject.SetActive(url != string.Empty);
            if (url == string.Empty)
            {
                return;
            }

            m_movieBtn.onClick.RemoveAllListeners();
            m_movieBtn.onClick.AddListener(() =>
            {
                StartCoroutine(OpenBrowser(url));
            });

            SoundResource se = SoundNameList.GetResource(m_movieBtn.GetComponent<ButtonSetSe>().GetSE());
            m_movieBtn.onClick.AddListener(() =>
            {
                SoundSystem.instance.Play(se);
            });
        }

        private System.Collections.IEnumerator OpenBrowser(string url)
        {
            WebViewWindow webView = WebViewWindow.Instance;

            webView.Setup();

            yield return webView.OpenByBrowser(url);

            yield return new WaitUntil(() => webView.m_isOpenWindow == false);
        }

        // Update is called once per frame
        private void Update()
        {
            // Forces the bottom offset to m_pos and the top offset to -m_pos every frame,
            // insetting the rect by m_pos at both edges; with 20 it sits 20 units in from the
            // bottom and the top.
            var bottom = m_transform.offsetMin;
            bottom.y = m_pos;

            m_transform.offsetMin = bottom;

            var top = m_transform.offsetMax;
            top.y = -m_pos;

            m_transform.offsetMax = top;
        }
        #endregion
    }
}
