/*
 * A full-screen overlay whose opacity is set through a CanvasGroup. SetActive snaps it fully on or
 * off. FadeIn and FadeOut activate it, animate alpha over a given time, then run an optional
 * callback. Only one fade runs at a time, because each call first stops the coroutine kept in
 * m_coroutine. FadeOut leaves the object active at alpha 0 rather than deactivating it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Scramble.Game.Gacha.Performance
{
    /// <summary>
    /// マスク
    /// </summary>
    public class GachaMask : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup m_canvasGroup;

        /// <summary>
        /// コールバック
        /// </summary>
        private Action m_callback;

        /// <summary>
        /// コルーチン
        /// </summary>
        private Coroutine m_coroutine;

        /// <summary>
        /// フェードの時間
        /// </summary>
        [SerializeField]
        private float m_fadeTime = 0.3f;

        /// <summary>透明度</summary>
        public float alpha
        {
            get { return m_canvasGroup.alpha; }
        }

        /// <summary>
        /// アクティブ設定
        /// </summary>
        public void SetActive(bool isActive)
        {
            // Stopping the fade first keeps a running fade from overwriting the alpha set below on
            // a later frame.
            StopFadeCoroutine();

            gameObject.SetActive(isActive);
            m_canvasGroup.alpha = isActive ? 1 : 0;
        }

        /// <summary>フェードイン</summary>
        public void FadeIn(Action callback = null, float fadeTime = -1f)
        {
            // The callback is kept in a field shared by both fades and replaced on each call; a
            // fade stopped early does not run it.
            m_callback = callback;

            m_canvasGroup.alpha = 0;
            gameObject.SetActive(true);

            StopFadeCoroutine();

            // -1 is the default and means use m_fadeTime (0.3 unless changed in the inspector);
            // any other value, e.g. 0.8, is used as given.
            var time = fadeTime == -1f ? m_fadeTime : fadeTime;
            m_coroutine = StartCoroutine(Fade(true, 0, 1, time));
        }

        /// <summary>フェードアウト</summary>
        public void FadeOut(Action callback = null, float fadeTime = -1f)
        {
            m_callback = callback;

            m_canvasGroup.alpha = 1;
            gameObject.SetActive(true);

            StopFadeCoroutine();

            var time = fadeTime == -1f ? m_fadeTime : fadeTime;
            m_coroutine = StartCoroutine(Fade(false, 1, 0, time));
        }

        private void StopFadeCoroutine()
        {
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
            }
            m_coroutine = null;
        }

        /// <summary>フェード中の処理</summary>
        private IEnumerator Fade(bool isActive, int from, int to, float fadeTime)
        {
            float t = 0f;
            while (true)
            {
                // t grows by the share of the duration elapsed, e.g. 0.3 s at 60 fps adds about
                // 0.056 per frame, so about 18 frames; Lerp clamps, so the last frame sets exactly
                // the target alpha.
                t += Time.deltaTime / fadeTime;
                m_canvasGroup.alpha = Mathf.Lerp(from, to, t);
                if (t >= 1f)
                {
                    break;
                }
                yield return null;
            }

            // Runs after the final alpha has been written, on the same frame the fade ends.
            if (m_callback != null)
            {
                m_callback();
            }
        }
    }
}
