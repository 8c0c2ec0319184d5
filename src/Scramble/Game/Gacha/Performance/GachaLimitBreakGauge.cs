/*
 * Drives two fraction gauges, limit break and soul, each made of a fill image, a "now/max" label
 * and an object shown once the value reaches max. The ForceSet methods jump straight to a value.
 * The Setup coroutines count from prev up to now one step per frame, using the shared PlayGauge.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Scramble.Game.Sound;
using Norberex.BaseSystem.Sound;

namespace Scramble.Game.Gacha.Performance
{

	
	public class GachaLimitBreakGauge : MonoBehaviour
	{
		// ----------------- 突破ゲージ ----------------- //
		/// <summary>ゲージ</summary>
		[SerializeField]
		ScrambleImage m_limitBreakGauge = default;
		/// <summary>突破回数表示</summary>
		[SerializeField]
		Text m_limitBreakText = default;
		/// <summary>突破MAX時のオブジェクト</summary>
		[SerializeField]
		GameObject m_limitBreakFullObj = default;

		// ----------------- ソウルゲージ ----------------- //
		/// <summary>ゲージ</summary>
		[SerializeField]
		ScrambleImage m_soulGauge = default;
		/// <summary>突破回数表示</summary>
		[SerializeField]
		Text m_soulText = default;
		/// <summary>突破MAX時のオブジェクト</summary>
		[SerializeField]
		GameObject m_soulFullObj = default;

		/// <summary>
		/// ゲージを強制的にセット
		/// </summary>
		public void ForceSetLimitBreak(int now, int max)
		{
			// The fill is now/max computed as a float. The full object turns on when now is at or
			// above max.
			m_limitBreakGauge.fillAmount = (float)now / max;
			m_limitBreakText.text = now + "/" + max;
			m_limitBreakFullObj.SetActive(max <= now);
		}

		/// <summary>
		/// ゲージを強制的にセット
		/// </summary>
		public void ForceSetSoul(int now, int max)
		{
			m_soulGauge.fillAmount = (float)now / max;
			m_soulText.text = now + "/" + max;
			m_soulFullObj.SetActive(max <= now);
		}

		/// <summary>
		/// 限界突破ゲージのセット
		/// </summary>
		public IEnumerator Setup_LimitBreak(int now, int prev, int max)
		{
			yield return PlayGauge(now, prev, max, m_limitBreakGauge, m_limitBreakText, m_limitBreakFullObj);
		}

		/// <summary>
		/// ソウル
		/// </summary>
		public IEnumerator Setup_Soul(int now, int prev, int max)
		{
			yield return PlayGauge(now, prev, max, m_soulGauge, m_soulText, m_soulFullObj);
		}

		/// <summary>
		/// ゲージを進めるコルーチン
		/// </summary>
		private IEnumerator PlayGauge(int now, int prev, int max, ScrambleImage gauge, Text text, GameObject full)
		{
			text.text = prev + "/" + max;
			gauge.fillAmount = (float)prev / max;
			var work = prev;
			bool isFull = max <= work;
			full.SetActive(isFull);
			// Advances one unit per frame and stops only when work equals now exactly, so now must
			// not be below prev. Example: prev 3, now 5, max 5 sets 3/5 first, then renders 4/5
			// and 5/5 on successive frames, turning on the full object at 5.
			while (work != now)
			{
				work++;
				text.text = work + "/" + max;
				gauge.fillAmount = (float)work / max;
				// isFull keeps the full object from being reactivated on every step once max has
				// been reached.
				if (max <= work && isFull != true)
				{
					isFull = true;
					full.SetActive(isFull);
				}
				yield return null;
			}
		}
	}
}
