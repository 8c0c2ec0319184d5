/*
 * Measures frame rate in blocks of m_refleshCount frames and keeps the last 15 block rates in a
 * ring buffer, recomputing min, max and average after each block for readers such as FpsDisplay.
 */
using UnityEngine;

namespace Norberex.BaseSystem
{
    public class FpsCalculator : MonoBehaviour
    {
        [SerializeField]
            [Header("更新頻度（フレーム）")]
            private int m_refleshCount = 30;

        private float m_deltaTime = 0.0f;
        private long m_cnt = 0;

        private const int MAX_TIME_SAMPLE_COUNT = 15;
        private float[] m_times;
        private int m_timeCounter;

        private float m_avg = 0;
        private float m_max = 0;
        private float m_min = 0;

        public float avg { get { return m_avg; } }
        public float max { get { return m_max; } }
        public float min { get { return m_min; } }

        void Start()
        {
            Reset();
        }

        void Update()
        {
            m_deltaTime += Time.deltaTime;
            ++m_cnt;
            // m_refleshCount must be positive, since it is the modulo divisor. With the default of
            // 30 a sample is taken every 30th frame; if those frames took 0.5 s in total, fps = 30
            // / 0.5 = 60.
            if (m_cnt % m_refleshCount == 0)
            {
                float fps = m_refleshCount / m_deltaTime;
                m_times[m_timeCounter] = fps;
                ++m_timeCounter;
                // Wraps the index within 0 to 14, so each new sample overwrites the oldest.
                m_timeCounter %= MAX_TIME_SAMPLE_COUNT;

                m_min = CalcMin();
                m_max = CalcMax();
                m_avg = CalcAvg();

                m_deltaTime = 0;
            }
        }

        void Reset()
        {
            m_cnt = 0;
            m_deltaTime = 0;
            m_times = new float[MAX_TIME_SAMPLE_COUNT];
            m_timeCounter = 0;
        }

        float CalcAvg()
        {
            float sum = 0;
            for (int i = 0; i < MAX_TIME_SAMPLE_COUNT; ++i)
            {
                sum += m_times[i];
            }

            if (sum <= 0)
            {
                return 0.0f;
            }

            // Slots not yet filled stay 0 and still count, so until 15 samples exist the average
            // is diluted; one sample of 60 gives 60 / 15 = 4.
            float avg = sum / MAX_TIME_SAMPLE_COUNT;

            return avg;
        }

        float CalcMax()
        {
            float max = float.MinValue;
            for (int i = 0; i < MAX_TIME_SAMPLE_COUNT; ++i)
            {
                if (max < m_times[i])
                {
                    max = m_times[i];
                }
            }

            return max;
        }

        float CalcMin()
        {
            // Empty slots hold 0, so min stays 0 until all 15 slots have a sample.
            float min = float.MaxValue;
            for (int i = 0; i < MAX_TIME_SAMPLE_COUNT; ++i)
            {
                if (min > m_times[i])
                {
                    min = m_times[i];
                }
            }

            return min;
        }
    }
}
