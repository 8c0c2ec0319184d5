/*
 * Shows the user name and a stamina gauge with a countdown that advances on the client between
 * server updates. The outer component feeds elapsed time to the nested Stamina object every frame.
 * On resume from pause it feeds the whole paused span at once, so missed recoveries are granted in
 * one step. Reload copies stamina, cap and timestamps from UserData into Stamina, which then
 * counts its timers down, adds recovered points to UserData.stamina itself, and redraws only when
 * a shown value changes.
 */
using Scramble.Game.Master;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_PlusHeader : MonoBehaviour
{
    [Serializable]
    private class Stamina
    {
        [SerializeField] private Image m_stamina_gauge;
        [SerializeField] private Text m_staminaNow;
        [SerializeField] private Text m_staminaMax;
        [SerializeField] private Text m_staminaTime;

        private int m_NowStamina;
        private int m_MaxStamina;
        private int m_PrevStamina;
        private int m_PrevMaxStamina;

        private long m_PrevRecoverTime;
        private float m_OneRecoverTime;
        private long m_LastConnectionTime;
        private float m_FullRecoverdTime;

        private long m_staminaRecoverdTime = 0;

        private bool m_isDispOneStaminaTime = true;


        /// <summary>
        /// Recovery interval in seconds, read from the stamina_recovery_required_minute constant
        /// and cached; e.g. 5 minutes gives 300. A non-positive result is read again on the next
        /// access.
        /// </summary>
        private long StaminaRecoverdSpan
        {
            get
            {
                if (m_staminaRecoverdTime <= 0)
                {
                    var sLib = Scramble.Lib.Api.ServerDataPool.Instance;
                    var consMasterList = sLib.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.ConstantMasterData) as ConstantMasterList;
                    var consMaster = consMasterList.Search("stamina_recovery_required_minute") as ConstantMasterData;
                    m_staminaRecoverdTime = long.Parse(consMaster.value) * 60;
                }
                return m_staminaRecoverdTime;
            }
        }


        /// <summary>
        ///     体力情報更新
        /// </summary>
        public void SetStaminaData(int nowStamina, int maxStamina, long fullRecoverdTime, long lastConnectionTime)
        {
            m_NowStamina = nowStamina;
            m_MaxStamina = maxStamina;
            // -1 matches no real value, so the next Update redraws the gauge and the time text.
            m_PrevStamina = -1;
            m_PrevMaxStamina = -1;
            m_PrevRecoverTime = -1;

            SetRecoveryTime(fullRecoverdTime, lastConnectionTime);
        }

        /// <summary>
        ///     体力情報更新
        /// </summary>
        public void Update(float deltaTime)
        {
            if (m_stamina_gauge == null)
            {
                return;
            }

            UpdateRecoveryTime(m_NowStamina, m_MaxStamina, deltaTime);

            UpdateGuage(m_NowStamina, m_MaxStamina);
            DispStaminaTime(m_NowStamina, m_MaxStamina);
        }

        /// <summary>
        ///     「体力全快した」時点の時間から現在までに時間を加算して回復時間更新
        /// </summary>
        private void UpdateRecoveryTime(int now, int max, float delta)
        {
            var staNow = now;
            var staMax = max;
            // Both timers count down together, and the loop grants one point per elapsed interval,
            // so a long delta after a pause can add several. Example: timer 10, delta 620 and
            // interval 300 give -610, -310, -10 and then 290, adding three points if stamina is
            // below max.
            m_OneRecoverTime -= delta;
            m_FullRecoverdTime -= delta;

            while (m_OneRecoverTime <= 0f)
            {
                if (staNow < staMax)
                {
                    var us = UserData.GetData();
                    // Writes the new point into UserData as well, so other readers see it.
                    m_NowStamina = us.stamina += 1;
                    staNow = m_NowStamina;

                    m_OneRecoverTime += StaminaRecoverdSpan;
                }
                else
                {
                    // At max, the timer is left at or below zero and the next call checks again.
                    break;
                }
            }
        }

        /// <summary>
        ///     情報更新タイミング時に、体力未回復時のみ呼ばれる
        /// </summary>
        private void SetRecoveryTime(long fullRecoverdTime, long lastConnectionTime)
        {
            // Timers reset only when the server timestamp changes, so a Reload with the same data
            // keeps the locally advanced countdown.
            if (m_LastConnectionTime != lastConnectionTime)
            {
                m_LastConnectionTime = lastConnectionTime;
                m_FullRecoverdTime = fullRecoverdTime - lastConnectionTime;
                // Time to the next point is the remainder of time-to-full over interval+1; e.g.
                // 700 seconds to full with a 300-second interval gives 700 % 301 = 98.
                m_OneRecoverTime = m_FullRecoverdTime % (StaminaRecoverdSpan + 1);
            }
        }

        private void DispStaminaTime(int now, int max)
        {
            if (now >= max)
            {
                m_staminaTime.gameObject.SetActive(false);
                m_PrevRecoverTime = -1;
                return;
            }
            m_staminaTime.gameObject.SetActive(true);

            // Truncates and adds 1, so the display shows 1 rather than 0 during the last partial
            // second.
            var time = m_isDispOneStaminaTime ? (long)m_OneRecoverTime + 1 : (long)m_FullRecoverdTime + 1;

            // Text is rewritten only when the whole-second value changes.
            if (time == m_PrevRecoverTime && m_PrevRecoverTime != -1)
            {
                return;
            }
            m_staminaTime.text = GenerateStaminaTime_ii_ss(time);
            m_PrevRecoverTime = time;
        }

        private string GenerateStaminaTime_ii_ss(long recoverTime)
        {
            // Minutes are not wrapped into hours: 125 gives "02:05" and 3725 gives "62:05".
            var ii = recoverTime / 60;
            var ss = recoverTime % 60;

            return string.Format("{0:D2}:{1:D2}", ii, ss);
        }

        private void UpdateGuage(int now, int max)
        {
            // Redraws only when the current or max value differs from the last drawn pair.
            if (m_PrevStamina != now || m_PrevMaxStamina != max)
            {
                m_staminaNow.text = now.ToString();
                m_staminaMax.text = max.ToString();
                m_stamina_gauge.fillAmount = (float)now / max;

                m_PrevStamina = now;
                m_PrevMaxStamina = max;
            }
        }
    }


    /// <summary>
    ///     ユーザ名
    /// </summary>
    [SerializeField] private Text m_name;

    /// <summary>
    /// Threshold for Reload(false): a non-forced reload runs only once m_updateTimingSecCount
    /// reaches this value, and then subtracts it.
    /// </summary>
    [SerializeField, Header("何秒毎にリフレッシュするか")] private float m_updateTimingSec;
    [SerializeField] private Stamina m_Stamina;

    private float m_seconds;

    private bool m_isInit;

    private float m_updateTimingSecCount;
    /// <summary>
    /// DateTime.MinValue means not paused; Update skips frames while a pause time is held.
    /// </summary>
    private DateTime m_timeAtPause = DateTime.MinValue;

    /// <summary>
    ///     指定オブジェクトの表示/非表示
    /// </summary>
    public void SetActive(bool isActive)
    {
        if (this != null)
        {
            gameObject.SetActive(isActive);
        }
    }


    //=================================================================================
    //# Private functions
    //=================================================================================
    //# Unity functions
    #region

    /// <summary>
    ///     有効時呼び出し
    /// </summary>
    private void OnEnable()
    {
        Reload();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            m_timeAtPause = DateTime.Now;
            m_seconds = 0;
        }
        else
        {
            var nowtime = DateTime.Now;
            var timePassed = nowtime - m_timeAtPause;
            // The whole wall-clock gap of the pause goes into one Stamina.Update so stamina
            // catches up before Reload reads UserData again.
            m_seconds += (float)timePassed.TotalSeconds;
            if (m_Stamina != null)
            {
                m_Stamina.Update(m_seconds);
            }
            Reload();

            m_timeAtPause = DateTime.MinValue;
        }
    }


    /// <summary>
    ///     更新
    /// </summary>
    private void Update()
    {
        if (m_timeAtPause != DateTime.MinValue)
        {
            return;
        }

        // m_seconds is reset each frame, so Stamina.Update gets only this frame's delta.
        m_seconds = 0;
        var delta = Time.deltaTime;
        m_seconds += delta;
        if (m_Stamina != null)
        {
            m_Stamina.Update(m_seconds);
        }
    }

    #endregion

    /// <summary>
    ///     データを再取得し表示
    /// </summary>
    public void Reload(bool forceupdate = true)
    {
        if (!forceupdate)
        {
            if (m_updateTimingSecCount >= m_updateTimingSec)
            {
                m_updateTimingSecCount -= m_updateTimingSec;
            }
            else
            {
                return;
            }
        }


        var user = UserData.GetData();

        if (user != null)
        {
            m_seconds = 0;
            if (m_Stamina != null)
                m_Stamina.SetStaminaData(user.stamina, user.stamina_max, user.stamina_recovered_at,
                    user.last_connection_time);

            if (m_name != null)
            {
                // Rich text is off, so markup in a user name shows literally.
                m_name.supportRichText = false;
                m_name.text = user.name;
            }
        }
    }
}
