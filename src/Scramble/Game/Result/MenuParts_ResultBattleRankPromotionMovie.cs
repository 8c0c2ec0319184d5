/*
 * Plays a full-screen promotion movie on the result screen: the promotion battle movie from
 * SetupPromotionStart, and a success or failure movie from SetupPromotionEnd. Both store the end
 * callback, pick a movie path and sound, activate this object and start PlayMovie. PlayMovie fades
 * the canvas group in, plays movie and sound, waits for the movie's completion callback, fades
 * out, deactivates the object and then calls the end callback.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

namespace Scramble.Game.Result
{
    public class MenuParts_ResultBattleRankPromotionMovie : MonoBehaviour
    {
        [SerializeField]
        private MovieAttacher m_movie = null;

        [SerializeField]
        private CanvasGroup m_canvasGroup = null;

        private Action m_endCallback;

        /// <summary>
        /// Length of each fade in seconds; PlayFade divides frame time by it.
        /// </summary>
        [SerializeField]
        private float m_fadeTime = 0.2f;

        //-------------------------------------------------------
        // Publicメソッド
        //-------------------------------------------------------
        public void SetupPromotionStart(Action endCallback) {
            m_endCallback = endCallback;

            SoundResource res = SoundNameList.GetResource(SoundNameList.SE.RESULT_PROMOTION_BATTLE);
            string path = ResourceFile.GetFilePath("OutGame/Result/promotionbattle.usm");

            // Activated first because Unity does not start coroutines on an inactive GameObject.
            gameObject.SetActive(true);
            StartCoroutine(PlayMovie(path, res));
        }

        //-------------------------------------------------------
        // Publicメソッド
        //-------------------------------------------------------
        public void SetupPromotionEnd(int winCode, Action endCallback) {
            m_endCallback = endCallback;

            SoundResource res = null;
            string path = string.Empty;
            // Only winCode 1 selects the success movie and sound; every other code shows the
            // failure pair.
            if (winCode == 1) {
                res = SoundNameList.GetResource(SoundNameList.SE.RESULT_PROMOTION_SUCCESS);
                path = ResourceFile.GetFilePath("OutGame/Result/promotion_success.usm");
            } else {
                res = SoundNameList.GetResource(SoundNameList.SE.RESULT_PROMOTION_FAILED);
                path = ResourceFile.GetFilePath("OutGame/Result/promotion_failed.usm");
            }

            gameObject.SetActive(true);
            StartCoroutine(PlayMovie(path, res));
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        private IEnumerator PlayMovie(string path, SoundResource res) {
            yield return PlayFade(true);

            bool isEnd = false;
            m_movie.gameObject.SetActive(true);
            // The completion callback only sets a flag, which the loop below polls once per frame.
            m_movie.PlayMovie(path, false, () => {
                isEnd = true;
            });
            SoundSystem.instance.Play(res);

            while (!isEnd) {
                yield return null;
            }

            m_movie.gameObject.SetActive(false);
            yield return PlayFade(false);

            // Deactivating stops this object's coroutines at their next yield; none follows, so
            // the end callback still runs.
            gameObject.SetActive(false);
            m_endCallback();
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        private IEnumerator PlayFade(bool isFadeIn) {
            float startAlpha = (isFadeIn) ? 0.0f : 1.0f;
            float finishAlpha = (isFadeIn) ? 1.0f : 0.0f;

            m_canvasGroup.alpha = startAlpha;

            float t = 0f;
            // Runs until t passes 1, and Lerp clamps t so the last frame sets finishAlpha; a 0.2 s
            // fade at 60 fps adds about 0.083 per frame, about 12 frames.
            while (t <= 1.0f) {
                t += Time.deltaTime / m_fadeTime;
                m_canvasGroup.alpha = Mathf.Lerp(startAlpha, finishAlpha, t);
                yield return null;
            }
        }
    }

}
