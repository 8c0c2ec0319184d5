/*
 * Shows or hides the remaining time label for a trophy list, formatting the time left until
 * closeAt through RealTimeManager.
 */
namespace Scramble.Game.Home.Trophy
{
    using UnityEngine;
    using UnityEngine.UI;

    public class MenuParts_TrophyRemainingTime : MonoBehaviour
    {
        [SerializeField]
        private Text m_text;
        [SerializeField]
        private GameObject m_obj;
        [SerializeField]
        private string m_str = "残り時間";

        public void Setup(long closeAt)
        {
            if (closeAt == 0L)
            {
                this.m_obj.SetActive(false);
            }
            else
            {
                // Only positive closeAt shows the object. A negative value hides it, but the text
                // is still written.
                this.m_obj.SetActive(0L < closeAt);
                string str = RealTimeManager.LeftTimeString((ulong) closeAt, false);
                this.m_text.text = this.m_str + "　" + str;
            }
        }
    }
}
