/*
 * Animates a count label from one number to another along a curve, with a highlight effect and
 * sounds, and snaps to the final value when stopped or destroyed. EffectStart stores the range and
 * starts CoEffectUpdate. EffectStop ends the animation early and also runs from OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Sound;
using Scramble.Lib.Sound;

namespace Scramble.Game.Servant.UI
{
    public class ExchangeCountUpEffect : MonoBehaviour
    {
        [SerializeField]
        Text m_etherNumText;
        [SerializeField]
        GameObject m_effectObject;
        [SerializeField]
        AnimationCurve m_countUpAnimation;
        [SerializeField]
        float m_duration;

        int m_startValue;
        int m_endValue;


        public void OnDestroy()
        {
            EffectStop();
        }

        /// <summary>
        /// カウントアップ演出開始処理
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        public void EffectStart(int startValue, int endValue)
        {
            // A zero or negative duration skips the effect, which also keeps the elapsed
            // calculation in CoEffectUpdate from dividing by zero.
            if (m_duration <= 0.0f)
            {
                return;
            }

            m_startValue = startValue;
            m_endValue = endValue;

            StartCoroutine(CoEffectUpdate());
        }

        /// <summary>
        /// カウントアップ演出停止処理
        /// </summary>
        public void EffectStop()
        {
            StopAllCoroutines();
            m_effectObject.SetActive(false);
            m_etherNumText.color = Color.white;
            // The #,0 format groups thousands, so 12345 shows as 12,345.
            m_etherNumText.text = "× " + m_endValue.ToString("#,0");

            // The sound stops are skipped when the sound pool no longer exists.
            if (SoundPool.instance != null)
            {
                var countUpSe = SoundNameList.GetResource(SoundNameList.SE.ETHER_BULK_EXCHANGE_COUNTUP);
                Norberex.BaseSystem.Sound.SoundSystem.instance.Stop(countUpSe);
                var effectSe = SoundNameList.GetResource(SoundNameList.SE.ETHER_BULK_EXCHANGE_EFFECT);
                Norberex.BaseSystem.Sound.SoundSystem.instance.Stop(effectSe);
            }
        }

        IEnumerator CoEffectUpdate()
        {
            // Counting starts half a second after EffectStart.
            yield return new WaitForSeconds(0.5f);

            // SE開始
            var countUpSe = SoundNameList.GetResource(SoundNameList.SE.ETHER_BULK_EXCHANGE_COUNTUP);
            Norberex.BaseSystem.Sound.SoundSystem.instance.Play(countUpSe);
            var effectSe = SoundNameList.GetResource(SoundNameList.SE.ETHER_BULK_EXCHANGE_EFFECT);
            Norberex.BaseSystem.Sound.SoundSystem.instance.Play(effectSe);

            // エフェクト有効
            m_effectObject.SetActive(true);
            m_etherNumText.color = Color.yellow;

            int countValue = m_endValue - m_startValue;
            float startTime = Time.time;
            float endTime = startTime + m_duration;
            // When the loop ends only the count-up sound is stopped, and the effect sound is left
            // for EffectStop.
            while (true)
            {
                float nowTime = Time.time;
                float elapsed = (nowTime - startTime) / m_duration;
                float curve = m_countUpAnimation.Evaluate(elapsed);
                // The product is truncated toward zero. From 100 to 600 over 2 seconds with a
                // linear curve, 0.5 seconds in gives elapsed 0.25 and a value of 225.
                int value = m_startValue + (int)(countValue * curve);
                m_etherNumText.text = "× " + value.ToString("#,0");

                // The value is drawn before the end check, so the last frame uses an elapsed value
                // of at least 1 and lands on the end value when the curve ends at 1.
                if (nowTime >= endTime)
                {
                    break;
                }

                yield return null;
            }

            // SE終了
            Norberex.BaseSystem.Sound.SoundSystem.instance.Stop(countUpSe);

            // エフェクト無効
            m_etherNumText.color = Color.white;
            m_effectObject.SetActive(false);
            yield return null;
        }
    }
}
