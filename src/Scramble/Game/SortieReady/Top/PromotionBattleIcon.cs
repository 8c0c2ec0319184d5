/*
 * One game slot in a promotion series. Setup sets its static look from whether the game has been
 * played and won. PlayAnim reveals a result with a sound and a tween.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Top
{
    public class PromotionBattleIcon : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_victoryObj;

        [SerializeField]
        private GameObject m_defeatObj;

        [SerializeField]
        private GameObject m_dotObj;

        [SerializeField]
        private GameObject m_noObj;

        [SerializeField]
        private Text m_noText;

        [SerializeField]
        private YTween m_tween;

        [SerializeField]
        private string m_noStr = "第{0}戦";

        /// <summary>
        /// An unplayed game shows only the dot; a played game shows its number plus a victory or
        /// defeat mark. The number text is always set, so no 3 gives "第3戦".
        /// </summary>
        public void Setup(int no, bool isOpen, bool isWin) {
            m_victoryObj.SetActive(isOpen && isWin);
            m_defeatObj.SetActive(isOpen && !isWin);
            m_noObj.SetActive(isOpen);
            m_dotObj.SetActive(!isOpen);
            m_noText.text = string.Format(m_noStr, no);
        }

        /// <summary>
        /// Plays the win or lose sound, enables the tween, and shows the number with the matching
        /// mark. The dot object is left as it was.
        /// </summary>
        public void PlayAnim(bool isWin) {
            SoundResource soundRes = null;
            if (isWin) {
                soundRes = SoundNameList.GetResource(SoundNameList.SE.RESULT_PROMOTION_WIN);
            } else {
                soundRes = SoundNameList.GetResource(SoundNameList.SE.RESULT_PROMOTION_LOSE);
            }
            SoundSystem.instance.Play(soundRes);

            m_tween.enabled = true;
            m_noObj.SetActive(true);
            m_victoryObj.SetActive(isWin);
            m_defeatObj.SetActive(!isWin);
        }
    }
}
