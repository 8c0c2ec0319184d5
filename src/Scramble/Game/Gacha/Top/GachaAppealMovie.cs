/*
 * Rotates through a gacha's banner movies, one prefab node at a time, under a CanvasGroup whose
 * alpha covers each swap. Setup reads the movie and webview path arrays and shows entry 0 without
 * a fade. Update counts elapsed time and, once it passes m_changeTime, advances the index and
 * restarts SetMovie; the change button shortens the wait by a full interval. StopAllCoroutines
 * runs before every start, so only one swap runs at a time, and the button stays disabled from a
 * click until a swap finishes.
 */
using UnityEngine;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Util;
using Scramble.Game.Master;
using Scramble.Game.Common;

namespace Scramble.Game.Gacha.Top
{
    public class GachaAppealMovie : MonoBehaviour
    {
        [SerializeField]
        private float m_fadeTime = 0.2f;
        [SerializeField]
        private float m_changeTime = 15f;
        [SerializeField]
        private UnityEngine.UI.Button m_changeBtn;
        [SerializeField]
        private Transform m_anchor;
        [SerializeField]
        private CanvasGroup m_canvasGroup;
        private float m_progressTime = 0f;
        private bool m_isChange = false;

        //----------------------
        // 動画で使用するパス
        private string[] m_moviePathList;
        private string[] m_webviewPathList;
        private int m_nowMovieIndex = 0;

        //----------------------

        private GachaAppealMovieParts m_movie;

        private float alpha
        {
            set
            {
                m_canvasGroup.alpha = value;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="data"></param>
        public void Setup(GachaMasterData data)
        {
            alpha = 1f;
            m_progressTime = 0f;

            m_nowMovieIndex = 0;

            m_moviePathList = data.banner_image_url;
            m_webviewPathList = data.banner_webview_url;

            // Rotation only runs when at least one movie path exists; an empty array shows no
            // movie.
            m_isChange = 0 < m_moviePathList.Length;

            // Every movie uses the first webview entry, or an empty string when the array is null,
            // empty or starts with null; an empty string hides the node's movie button.
            string webview = m_webviewPathList == null || m_webviewPathList.Length == 0 || m_webviewPathList[0] == null ? string.Empty : m_webviewPathList[0];
            StopAllCoroutines();
            if (m_isChange)
            {
                StartCoroutine(SetMovie(m_moviePathList[0], webview, true));
            }
        }

        /// <summary>
        /// Raises alpha to 1 (skipped for the call from Setup, where alpha is already 1), destroys
        /// the old node, instantiates the new one, waits until its movie plays, then fades alpha
        /// back to 0.
        /// </summary>
        private System.Collections.IEnumerator SetMovie(string moviePath, string webViewPath, bool isSetup = false)
        {
            if (!isSetup)
            {
                yield return Fade(true);
            }

            if (m_movie != null)
            {
                DestroyImmediate(m_movie.gameObject);
                m_movie = null;
            }

            //参照を持たないといらないバンドルがメモリに残ってクラッシュする
            var assetManager = AssetManager.Instance;
            var prefab = assetManager.GetAsset("singleassets/Gacha_Top_Banner_Node_" + moviePath, typeof(GameObject)) as GameObject;
            var obj = Instantiate(prefab);

            UGUIUtil.BindTransform(m_anchor, obj.transform);

            var parts = obj.GetComponent<GachaAppealMovieParts>();

            m_movie = parts;
            parts.Setup(moviePath, webViewPath);

            // Waits one frame, then polls loading every frame until the node reports its movie as
            // Playing.
            yield return null;

            while (parts.loading)
            {
                yield return null;
            }

            yield return Fade(false);

            // The off-then-on cycle makes the anim object go through disable and enable even when
            // it was already active.
            parts.SetActiveAnim = true;
            parts.SetActiveAnim = false;
            parts.SetActiveAnim = true;

            m_changeBtn.enabled = true;
        }

        /// <summary>
        /// Runs alpha 0 to 1 for true and 1 to 0 for false over m_fadeTime seconds; with 0.2 s at
        /// about 60 fps, t grows by about 0.083 a frame, so a fade takes about 12 frames. Lerp
        /// clamps t and the loop exits only after setting alpha at t ≥ 1, so the last value is
        /// exactly the target.
        /// </summary>
        private System.Collections.IEnumerator Fade(bool isFadeIn)
        {
            float from = isFadeIn ? 0f : 1f;
            float to = isFadeIn ? 1f : 0f;

            alpha = from;

            float t = 0f;

            while (true)
            {
                t += Time.deltaTime / m_fadeTime;
                alpha = Mathf.Lerp(from, to, t);

                if (1f <= t)
                {
                    break;
                }

                yield return null;
            }
        }

        // Update is called once per frame
        private void Update()
        {
            if (!m_isChange)
            {
                return;
            }

            m_progressTime += Time.deltaTime;
            if (m_changeTime < m_progressTime)
            {
                m_nowMovieIndex++;
                // Example: with three movies at index 2, the increment gives 3, which equals
                // Length and wraps to 0.
                if (m_nowMovieIndex == m_moviePathList.Length)
                {
                    m_nowMovieIndex = 0;
                }
                m_progressTime = 0f;

                string webview = m_webviewPathList == null || m_webviewPathList.Length == 0 || m_webviewPathList[0] == null ? string.Empty : m_webviewPathList[0];
                StopAllCoroutines();
                StartCoroutine(SetMovie(m_moviePathList[m_nowMovieIndex], webview));
            }
        }

        private void Awake()
        {
            m_changeBtn.onClick.AddListener(() =>
            {
                m_changeBtn.enabled = false;

                // Adding a full interval makes the next Update cross m_changeTime and switch at
                // once.
                m_progressTime += m_changeTime;
            });
        }
    }
}
