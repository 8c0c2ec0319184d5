/*
 * Shows the countdown near the end of a battle. UpdateCountDown rounds the display time to whole
 * seconds and acts only when that second differs from the last one handled. It then runs
 * Update30Sec, which raises the 30-second banner and alerts, and Update10Sec, which shows one
 * object per second from 11 down to 1 with a sound effect. m_lastSec and m_currentSecObject carry
 * state between calls, and ResetView hides the object currently shown.
 */
using Scramble.InGame.Controller;
using Scramble.Game.Sound;
using UnityEngine;

namespace Scramble.InGame.View
{
    /// <summary>
    /// 制限時間切迫ビュー
    /// </summary>
    public class CountDownView : MonoBehaviour
    {
        [SerializeField] private GameObject m_Sec30 = null;
        [SerializeField] private GameObject m_SecText = null;
        [SerializeField] private GameObject m_Sec10 = null;
        [SerializeField] private GameObject m_Sec9 = null;
        [SerializeField] private GameObject m_Sec8 = null;
        [SerializeField] private GameObject m_Sec7 = null;
        [SerializeField] private GameObject m_Sec6 = null;
        [SerializeField] private GameObject m_Sec5 = null;
        [SerializeField] private GameObject m_Sec4 = null;
        [SerializeField] private GameObject m_Sec3 = null;
        [SerializeField] private GameObject m_Sec2 = null;
        [SerializeField] private GameObject m_Sec1 = null;

        /// <summary>
        /// The countdown object currently shown. It is null when none is shown.
        /// </summary>
        private GameObject m_currentSecObject = null;
        /// <summary>
        /// Starts at 0, so a call while the rounded time is 0 does nothing until the second
        /// changes.
        /// </summary>
        private int m_lastSec = 0;

        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="igc">インゲームコントローラー</param>
        public void UpdateCountDown(InGameController igc)
        {
            // Rounds the milliseconds to the nearest second, so 10499 ms gives 10 and 10500 ms
            // gives 11.
            int nowSec = (igc.time.displayTime.milliSec + 500) / 1000;

            // Skipping repeated seconds makes the banner, alerts and sound effect fire only once
            // per second value.
            if (nowSec == m_lastSec)
            {
                return;
            }

            Update30Sec(nowSec, igc);
            Update10Sec(nowSec);

            m_lastSec = nowSec;
        }

        public void ResetView()
        {
            if (m_currentSecObject != null)
            {
                m_currentSecObject.SetActive(false);
                m_currentSecObject = null;
            }
        }

        /// <summary>
        /// 30秒前の処理を行う
        /// </summary>
        private void Update30Sec(int nowSec, InGameController igc)
        {
            // ３０秒切った
            if (nowSec == 30)
            {
                // Fires only when the rounded time is exactly 30. A second that jumps past 30
                // never triggers these effects.
                m_Sec30.SetActive(true);

                // マッチング＆サドデンルールの場合だけ、アナウンス対応を行う
                if (Utility.IsOnlineBattleMode() == false && igc.rule.IsSuddenDeath() == true)
                {
                    igc.viewManager.EnableLastAlert();
                }

                // フォートに30秒前カットインの表示を要請
                igc.viewManager.Enable30SecTimeEffect();
            }
            else if (nowSec < 30 && m_Sec30.GetActive())
            {
                m_Sec30.SetActive(true);
            }
        }

        /// <summary>
        /// 1～10秒前の処理を行う
        /// </summary>
        /// <param name="nowSec">現在時刻</param>
        private void Update10Sec(int nowSec)
        {
            // 1秒単位でリセットをかける
            ResetView();

            // At 11 the text object is shown instead of a number.
            if (nowSec == 11)
            {
                m_currentSecObject = m_SecText;
            }
            else if(nowSec == 10)
            {
                m_currentSecObject = m_Sec10;
            }
            else if (nowSec == 9)
            {
                m_currentSecObject = m_Sec9;
            }
            else if (nowSec == 8)
            {
                m_currentSecObject = m_Sec8;
            }
            else if (nowSec == 7)
            {
                m_currentSecObject = m_Sec7;
            }
            else if (nowSec == 6)
            {
                m_currentSecObject = m_Sec6;
            }
            else if (nowSec == 5)
            {
                m_currentSecObject = m_Sec5;
            }
            else if (nowSec == 4)
            {
                m_currentSecObject = m_Sec4;
            }
            else if (nowSec == 3)
            {
                m_currentSecObject = m_Sec3;
            }
            else if (nowSec == 2)
            {
                m_currentSecObject = m_Sec2;
            }
            else if (nowSec == 1)
            {
                m_currentSecObject = m_Sec1;
            }

            // For any other second, such as 12 or 0, the object stays null after ResetView, so
            // nothing is shown and no sound plays.
            if (m_currentSecObject != null)
            {
                // The sound plays once for each shown second from 11 down to 1, eleven times in
                // total.
                Utility.PlaySE(SoundNameList.SE.TIMEUP_COUNT_DOWN);
                m_currentSecObject.SetActive(true);
            }
        }
    }
}
