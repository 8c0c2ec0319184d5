/*
 * Shows a countdown gauge and clock hand at a unit's spot until a wait time runs out on a board
 * clock, then returns itself to the object pool. Set must be called first, since Update reads the
 * clock and pool it stores.
 */
using Scramble.InGame.Model;
using Scramble.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
    public class UnitStandByGaugeView: MonoBehaviour
    {
        [SerializeField]
        Image m_standByGauge;
        
        [SerializeField]
        GameObject m_clockHand;
        private BoardTime m_time;

        private float m_standByTime;
        private float m_elapsedTime;

        private ObjectPoolManager m_pool;

        [SerializeField]
        Color32 m_friendColor = new Color32(0x39, 0xD3, 0xFF, 0xA3);
        [SerializeField]
        Color32 m_enemyColor = new Color32(0xEE, 0x47, 0x16, 0xA3);

        [SerializeField]
        Vector3 m_offset = new Vector3();

        public void Set(float waitTime, Model.BoardTime boardTime, Vector3 pos, bool isFriend, ObjectPoolManager pool)
        {
            m_pool = pool;
            m_time = boardTime;

            m_standByTime = waitTime;
            // Despite its name, this holds the absolute end time: a 2000 ms wait starting at 500
            // ms ends at 2500.
            m_elapsedTime = waitTime + m_time.milliSec;

            if (isFriend)
            {
                m_standByGauge.color = m_friendColor;
            }
            else
            {
                m_standByGauge.color = m_enemyColor;
            }


            transform.localPosition = InputChecker.Cast3dPositionToUIView(pos + m_offset);
        }

        public void Update()
        {
            m_time.AddTime((int)Time.deltaTime);

            if (m_elapsedTime >= m_time.milliSec)
            {
                // With a 2000 ms wait ending at 2500 and a clock at 1500, 1000 ms remain, so fill
                // = 0.5 and the hand sits at -180 degrees.
                float fillRate = 1 - (m_elapsedTime - m_time.milliSec) / m_standByTime;
                
                m_clockHand.transform.localEulerAngles = new Vector3(0, 0, -(360 - ((m_elapsedTime - m_time.milliSec) / m_standByTime * 360)));
                m_standByGauge.fillAmount = fillRate;
            }
            else
            {
                // Once the clock passes the end time, the gauge is handed back to the pool instead
                // of being destroyed outright.
                m_pool.DestroyObject(gameObject);
            }
        }
    }
}
