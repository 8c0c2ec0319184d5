/*
 * Drives the experience part of the quest result: Setup reads the gained and total experience,
 * derives the total before the gain and draws the gauge at that starting point. StartExpGauge then
 * either ends at once when nothing was gained or runs a coroutine that fills the gauge, level by
 * level, up to the new total. Skip can cut the coroutine short and jump to the final values. The
 * coroutine and Skip share m_stopPointSound, so whichever stops first silences the looping point
 * sound. Setup must run before StartExpGauge, because the gained and previous values it computes
 * are read there.
 */
using DG.Tweening;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Result
{
    /// <summary>
    /// クエストリザルトの結果
    /// </summary>
    public class MenuParts_ResultQuestExp : MonoBehaviour
    {
        [SerializeField] private Text m_levelText; //レベル表示
        [SerializeField] private Text m_getExpText; //獲得経験値
        [SerializeField] private Text m_nextExpText; //必要経験値
        [SerializeField] private Image m_gauge; //経験値ゲージ
        [SerializeField] private UserIcon m_icon; //ユーザーアイコン

        private System.Action m_endCallback; //完了時のコールバック
        private int m_getExp; // 獲得経験値
        private int m_nowExp; // 合計経験値
        private int m_prevExp; // 直前の合計経験値
        private System.Action m_stopPointSound; // ポイント音停止処理

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup()
        {
            //ユーザーアイコン
            UserData userData = UserData.GetData();
            m_icon.Setup(userData.icon_id);

            // 今回の取得経験値
            m_getExp = FirstRewardData.GetData().exp;

            // 今回の合計経験値
            m_nowExp = UserData.GetData().exp;
            // The total is raised to at least the gain, so the starting total computed below
            // cannot go negative from inconsistent data.
            if (m_nowExp < m_getExp)
            {
                m_nowExp = m_getExp;
            }

            // 合計経験値の初期値
            m_prevExp = m_nowExp - m_getExp;
            // Clamp kept alongside the raise above; after it, prevExp is within 0..nowExp.
            if (m_prevExp < 0)
            {
                m_prevExp = 0;
            }

            SetStartGauge();
        }

        /// <summary>
        /// ゲージ演出開始
        /// </summary>
        public void StartExpGauge(System.Action endCallback)
        {
            m_endCallback = endCallback;

            // 獲得経験値が0だった場合は即終了
            if (m_getExp == 0)
            {
                m_endCallback();
                return;
            }

            StartCoroutine(ExpGaugeFlow());
        }

        /// <summary>
        /// ゲージ演出スキップ
        /// </summary>
        public void Skip()
        {
            // Stopping the coroutine skips its Stop call after the loop, so the looping point
            // sound is stopped here.
            StopAllCoroutines();
            // Null after the coroutine's own stop, or before the sound ever started, so the stop
            // runs at most once per playback.
            if (m_stopPointSound != null)
            {
                m_stopPointSound();
                m_stopPointSound = null;
            }
            // Unlike the coroutine's normal end, this path does not invoke m_endCallback.
            SetFinishGauge();
        }

        /// <summary>
        /// ゲージ初期値設定
        /// </summary>
        private void SetStartGauge()
        {
            ExpForceSet(m_prevExp, 0);
        }

        /// <summary>
        /// ゲージ終了値設定
        /// </summary>
        private void SetFinishGauge()
        {
            ExpForceSet(m_nowExp, m_getExp);
        }

        /// <summary>
        /// 経験値ゲージ強制設定
        /// </summary>
        private void ExpForceSet(int exp, int getExp)
        {
            UserData userData = UserData.GetData();

            int level = userData.GetLevel(exp);
            int nextExp = userData.GetOriginNextExp(level);
            int minExp = 0;
            if (1 < level)
            {
                minExp = userData.GetOriginNextExp(level - 1);
            }

            m_levelText.text = level.ToString();
            m_gauge.fillAmount = (float)(exp - minExp) / (float)(nextExp - minExp);
            m_getExpText.text = getExp.ToString();
            m_nextExpText.text = (nextExp - exp).ToString();
        }

        /// <summary>
        /// 経験値ゲージ演出
        /// </summary>
        private System.Collections.IEnumerator ExpGaugeFlow()
        {
            UserData userData = UserData.GetData();

            int level = userData.GetLevel(m_prevExp);
            int workExp = m_prevExp;
            int maxExp = userData.GetOriginNextExp(level);
            int minExp = 0;
            if (1 < level)
            {
                minExp = userData.GetOriginNextExp(level - 1);
            }

            // t starts as the fraction already filled in the starting level, so the animation
            // resumes from where SetStartGauge drew the gauge.
            float t = (float)(workExp - minExp) / (float)(maxExp - minExp);

            yield return new WaitForSeconds(0.5f);

            var pointRes = Sound.SoundNameList.GetResource(Sound.SoundNameList.SE.RESULT_POINT);
            pointRes.isLoop = true;
            SoundSystem.instance.Play(pointRes);
            m_stopPointSound = () => SoundSystem.instance.Stop(pointRes);
            while (workExp < m_nowExp)
            {
                // t grows by real seconds, so each full level takes one second of animation
                // whatever its experience span.
                t += Time.deltaTime / 1.0f;

                // Mathf.Lerp clamps t to 0..1, so workExp never passes maxExp within one level.
                workExp = (int)Mathf.Lerp(minExp, maxExp, t);
                if (m_nowExp < workExp)
                {
                    workExp = m_nowExp;
                }

                m_getExpText.text = (workExp - m_prevExp).ToString();

                // Reaching the end of a band levels up: t is reset and the band moves to the next
                // thresholds, continuing until workExp reaches nowExp.
                if (1.0f <= t)
                {
                    var res = Sound.SoundNameList.GetResource(Sound.SoundNameList.SE.RESULT_LEVEL_UP);
                    SoundSystem.instance.Play(res);

                    ++level;

                    m_levelText.text = level.ToString();

                    maxExp = userData.GetOriginNextExp(level);
                    minExp = userData.GetOriginNextExp(level - 1);

                    t = 0.0f;
                }

                m_gauge.fillAmount = Mathf.Lerp(0.0f, 1.0f, t);
                m_nextExpText.text = ((int)Mathf.Lerp(maxExp, 0, t)).ToString();

                yield return null;
            }

            // Reached only if the loop ends normally; Skip stops the sound on the other path.
            SoundSystem.instance.Stop(pointRes);
            m_stopPointSound = null;

            // 最終的な値を設定
            m_getExpText.text = m_getExp.ToString();
            // Measured against the band the loop ended in.
            m_nextExpText.text = (maxExp - m_nowExp).ToString();

            m_endCallback();
        }
    }
}
