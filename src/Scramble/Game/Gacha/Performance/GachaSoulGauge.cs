/*
 * Animates a count-up of the souls gained. Setup hides the plus and get labels and clears the
 * number. StartCount does nothing for zero; otherwise it shows the labels, starts at 0 and counts
 * up to the target. Values below 100 rise one per frame, and larger values over about three
 * seconds. Both paths end by writing the exact target.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Gacha.Performance
{
    /// <summary>
    /// ソウルゲージ
    /// </summary>
    public class GachaSoulGauge : MonoBehaviour
    {
        /// <summary>
        /// プラス表示テキスト
        /// </summary>
        [SerializeField]
        private GameObject m_plusTextObj;

        /// <summary>
        /// 獲得表示テキスト
        /// </summary>
        [SerializeField]
        private GameObject m_getTextObj;

        /// <summary>
        /// カウント用数値テキスト
        /// </summary>
        [SerializeField]
        private Text m_soulCountText;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup()
        {
            m_plusTextObj.SetActive(false);
            m_getTextObj.SetActive(false);
            m_soulCountText.text = string.Empty;
        }

        /// <summary>
        /// カウント開始
        /// </summary>
        public IEnumerator StartCount(int getSoul)
        {
            // Only zero returns early; a negative value, e.g. -5, shows the labels and ends with
            // "-5", since neither loop runs.
            if (getSoul == 0)
            {
                yield break;
            }

            m_plusTextObj.SetActive(true);
            m_getTextObj.SetActive(true);
            m_soulCountText.text = 0.ToString();

            // e.g. 99 takes 99 frames; from 100 up the time-based count is used so large values do
            // not take thousands of frames.
            if (getSoul < 100)
            {
                yield return CountUpEveryFrame(getSoul);
            }
            else
            {
                yield return CountUpTime(getSoul);
            }
        }

        /// <summary>
        /// フレーム数カウント
        /// </summary>
        private IEnumerator CountUpEveryFrame(int getSoul)
        {
            //フレームごとに1ずつカウント
            var workSoul = 0;
            while (workSoul < getSoul)
            {
                workSoul++;
                m_soulCountText.text = workSoul.ToString();

                yield return null;
            }

            m_soulCountText.text = getSoul.ToString();
        }

        /// <summary>
        /// 時間数カウント
        /// </summary>
        private IEnumerator CountUpTime(int getSoul)
        {
            var workSoul = 0;
            var t = 0f;

            while (workSoul < getSoul)
            {
                // e.g. with 300 souls, after 1.5 seconds t is 0.5 and the text shows 150; the int
                // cast truncates, and the loop ends once t reaches 1 and Lerp returns the target.
                t += Time.deltaTime / 3f;//3秒間で変化させる
                workSoul = (int)Mathf.Lerp(0f, (float)getSoul, t);
                m_soulCountText.text = workSoul.ToString();

                yield return null;
            }

            m_soulCountText.text = getSoul.ToString();
        }
    }
}
