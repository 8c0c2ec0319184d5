/*
 * Every frame, copies the min, max and average frame rates from the assigned FpsCalculator into
 * three Text fields, formatted to two decimals, such as "avg:59.87".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norberex.BaseSystem.DebugDisp
{
    public class FpsDisplay : MonoBehaviour
    {
        [SerializeField]
        private FpsCalculator m_fps;

        [SerializeField]
        private Text m_textMin;

        [SerializeField]
        private Text m_textAvg;

        [SerializeField]
        private Text m_textMax;


        void Update()
        {
            m_textMin.text = "min:" + m_fps.min.ToString("0.00");
            m_textMax.text = "max:" + m_fps.max.ToString("0.00");
            m_textAvg.text = "avg:" + m_fps.avg.ToString("0.00");
        }
    }
}
