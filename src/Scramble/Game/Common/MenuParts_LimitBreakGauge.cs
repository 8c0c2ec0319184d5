/*
 * Shows how many more units remain before a card's next limit break, as text formatted from
 * m_perStr. ForceSet and ForceMinus set or decrement a stored count directly. Setup starts a
 * coroutine that counts up from a previous experience value to the current one. As it counts, it
 * updates the remaining amount, moves to the next threshold whenever one is reached, and invokes
 * the given callback at the end. Alpha is written through the write-only canvasGroup property, and
 * tweenActive switches off the alpha tween when a fixed alpha is wanted.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using Scramble.Game.Master;

namespace Scramble.Game.Common
{
    /// <summary>
    /// カードのゲージ部分
    /// </summary>
	public class MenuParts_LimitBreakGauge : MonoBehaviour {
        /// <summary>
        /// The {0} placeholder receives the remaining count.
        /// </summary>
        [SerializeField]
        private string m_perStr = "あと {0}枚";

		[SerializeField]
		private Text m_perText;				// 残り枚数

		[SerializeField]
		private CanvasGroup m_canvasGroup;	// キャンパスのグループ

		[SerializeField]
		private YTweenCanvasGroupAlpha m_tween;	// キャンバスグループチューン

		/// <summary>
		/// コールバック
		/// </summary>
		private System.Action m_callback = null;

        // カウント
        private int m_count = 0;

        /// <summary>
        /// キャンパスのアルファ
        /// </summary>
        public float canvasGroup
        {
			set {
				if (m_canvasGroup != null) {
					m_canvasGroup.alpha = value;
				}
			}
		}

        /// <summary>
        /// チューンのエネーブル
        /// </summary>
        public bool tweenActive
        {
			set {
				if (m_tween != null) {
					m_tween.enabled = value;
				}
			}
		}

		/// <summary>
		/// アルファ付きで表示します。
		/// </summary>
		/// <param name="now">現在値</param>
		/// <param name="master">カードのマスター</param>
		/// <param name="alpha">アルファ</param>
		public void ForceSet(int now, CardMasterData master, float alpha = -1.0f)
        {
            int Goal = CardLimitbreakTablesMasterData.GetNextExp(now, master.rarity_enum);
            // The remaining count is the next threshold minus the current value; if GetNextExp
            // returns 10 for now = 7, the text shows 3.
            m_count = Goal - now;
            m_perText.text = string.Format(m_perStr, m_count);
            
			// The default -1 leaves tween and alpha untouched; any other value stops the tween and
			// fixes the alpha.
			if (alpha != -1) {
				tweenActive = false;
				canvasGroup = alpha;
			}
		}

        /// <summary>
        /// マイナスして表示します
        /// </summary>
        /// <param name="now"></param>
        public void ForceMinus()
        {
            m_count--;
            // Clamped so repeated calls past the threshold keep showing 0 rather than a negative
            // count.
            if(m_count < 0)
            {
                m_count = 0;
            }
            m_perText.text = string.Format(m_perStr, m_count);
        }

        /// <summary>
		/// ゲージをセットアップ（演出あり）
		/// </summary>
		/// <param name="now">現在、現在の経験値</param>
		/// <param name="prev">前、前の経験値</param>
		/// <param name="rarity">カードのレアリティ</param>
		public void Setup(int now, int prev, CardMasterData.eRarity rarity, System.Action callback)
        {
            m_callback = callback;
            tweenActive = false;
            StartCoroutine(PlayGauge(now, prev, rarity));
        }

        /// <summary>
        /// ゲージ演出を開始しています。
        /// </summary>
        /// <param name="now"></param>
        /// <param name="prev"></param>
        /// <param name="rarity"></param>
        /// <returns></returns>
        private IEnumerator PlayGauge(int now, int prev, CardMasterData.eRarity rarity)
        {
            int exp = prev;
            int max = CardLimitbreakTablesMasterData.GetNextExp(exp, rarity);

            // 現在数、総数を設定します。
            m_perText.text = string.Format(m_perStr, max - exp);
            yield return new WaitForSeconds(0.1f);

            canvasGroup = 0;
            // Advances one unit every 0.1 s, so going from 3 to 8 takes five steps, about 0.5 s
            // after the first 0.1 s wait.
            while (exp != now)
            {
                exp++;
                // On reaching the threshold, the next one is fetched for the new value, so the
                // display restarts from the following limit break instead of showing zero or less.
                if (max <= exp)
                {
                    // 限界突破させる
                    max = CardLimitbreakTablesMasterData.GetNextExp(exp, rarity);
                }
                m_perText.text = string.Format(m_perStr, max - exp);
                yield return new WaitForSeconds(0.1f);
            }

            // The callback stored by Setup runs once, after counting reaches now.
            m_callback();
        }
    }
}
