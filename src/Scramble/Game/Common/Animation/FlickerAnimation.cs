/*
 * Plays a flicker curve animation over a list of target objects, either as the curve's own loop or
 * driven each frame from a timer looked up by key. The first Play binds the targets to the curve
 * asset and caches the animation length. In keyed mode, Update reads the timer, resets it once it
 * runs well past a fixed ceiling, wraps the time into the animation length and sets the key-frame
 * time directly. OnEnable calls Play when the play-on-enable flag is set.
 */
using Norberex.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.Game.Common.Animation
{
    /// <summary>
    /// 点滅アニメーションクラス
    /// </summary>
    public class FlickerAnimation : MonoBehaviour
    {
        /// <summary>
        /// Ceiling in seconds of timer time; past it, CheckMaxTime may reset the timer.
        /// </summary>
        private const float MAX_TIME = 10000;

        /// <summary>
        /// Curve作成のアセットプレハブ
        /// </summary>
        [SerializeField]
        private MenuParts_CurveAnimations m_flickerCurveAnimation;

        /// <summary>
        /// アニメーションを適用するオブジェクト
        /// </summary>
        [SerializeField]
        private List<GameObject> m_targets;

        /// <summary>
        /// Enable時にAnimationを開始する場合はTrueにしてください。
        /// </summary>
        [SerializeField]
        private bool m_playOnEnbale;

        /// <summary>
        /// Animatable登録完了フラグ
        /// </summary>
        private bool m_isSetup = false;

        /// <summary>
        /// 全オブジェクト同期再生時にtrue
        /// </summary>
        private bool m_isSinchronizedPlaying = false;

        /// <summary>
        /// Length of the curve animation, cached by SetupObjects; it is the modulo divisor for the
        /// timer time and the slack allowed past MAX_TIME before a reset.
        /// </summary>
        private float m_animationMaxTime;

        /// <summary>
        /// シンクロ再生時、SingletonTimerを使用するかどうか
        /// </summary>
        [SerializeField]
        private bool m_isUseSingletonTimer = true;

        /// <summary>
        /// SingletonTimerを使用する場合のKey。SingletonTimerUsedがtrueの場合に使用される。
        /// </summary>
        [SerializeField]
        private string m_timerKey = "FlickerAnimation";

        private void OnEnable()
        {
            if (m_playOnEnbale)
            {
                Play();
            }
        }

        private void Update()
        {
            if (m_isSinchronizedPlaying)
            {
                PlaySynchronizedProc();
            }
        }

        /// <summary>
        /// アニメーションの再生
        /// </summary>
        public void Play()
        {
            SetupObjects();

            // Keyed playback needs both the flag and a non-empty key; otherwise the curve asset
            // loops on its own and Update does nothing.
            if (m_isUseSingletonTimer && !string.IsNullOrEmpty(m_timerKey))
            {
                // Once set, this flag is never cleared anywhere in this class, so Update keeps
                // driving the curve for as long as the component updates.
                m_isSinchronizedPlaying = true;
                SingletonTimer.Instance(m_timerKey).TimerStart();
            }
            else
            {
                m_flickerCurveAnimation.PlayLoop();
            }
        }

        private void SetupObjects()
        {
            // Lets Play run on every OnEnable without binding the targets to the curve again.
            if (m_isSetup == true)
            {
                return;
            }

            m_isSetup = true;

            m_flickerCurveAnimation.SetTargetAllAnimations(m_targets);
            m_animationMaxTime = m_flickerCurveAnimation.GetMaxTime();
        }

        private void PlaySynchronizedProc()
        {
            var timer = SingletonTimer.Instance(m_timerKey);
            var t = timer.TimeValue;
            // Clamp first, so a reset timer is read before the time is wrapped.
            t = CheckMaxTime(t);

            float maxTime = m_animationMaxTime;

            if (maxTime > 0)
            {
                // Example: a length of 1.5 and a timer at 4.0 give a key-frame time of 1.0; a
                // length of 0 skips wrapping and passes the raw time through.
                t %= maxTime;
            }

            m_flickerCurveAnimation.SetKeyFrameTime(t);
        }

        /// <summary>
        /// SingletonTimerTimeValueが大きく成りすぎるとSetKeyFrameTimeで正確に表示されなくなるためある値を超えた場合リセット
        /// </summary>
        private float CheckMaxTime(float time)
        {
            if (time < MAX_TIME)
            {
                return time;
            }

            // Example: with a length of 2, a time of 10001 (remainder 1) is returned unchanged,
            // while 10003 (remainder 3) resets the timer and returns its new value.
            float remainder = time - MAX_TIME;

            if (remainder > m_animationMaxTime)
            {
                var timer = SingletonTimer.Instance(m_timerKey);
                timer.TimerReset();
                time = timer.TimeValue;
            }

            return time;
        }


    }
}
