/*
 * Shows a short message explaining why a card cannot be used, with the text chosen by Source. It
 * then restarts a position tween and a scale tween so the message rises 50 units from the given
 * height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
    public class CardCannotUseMessageView : MonoBehaviour
    {
        public enum Source
        {
            NONE,
            MANA_SHOTTAGE,
            US_NO_UNIT_IN_RANGE,
        }

        [SerializeField] private Text m_text = null;

        [SerializeField] private YTweenPosition m_tweenPos = null;
        [SerializeField] private YTweenScale m_tweenScale = null;

        /// <summary>
        /// Offset added to the start point to get the end point of the rise.
        /// </summary>
        private Vector3 m_moveVec = new Vector3(0, 50, 0);

        public void StartTween(Vector3 pos, Source source)
        {
            // NONE, and any value without a case, leaves whatever text the label held before.
            switch (source)
            {
                case Source.MANA_SHOTTAGE:
                    m_text.text = "マナが足りません！";
                    break;
                case Source.US_NO_UNIT_IN_RANGE:
                    m_text.text = "対象の使い魔がいません！";
                    break;
            }

            // The y value is moved down by half the screen height. For example, with a 1080-pixel
            // screen, y = 700 becomes 160.
            pos.y -= Screen.height * 0.5f;

            m_tweenPos.From = new Vector3(m_tweenPos.From.x, pos.y, m_tweenPos.From.z);
            // To keeps From's x and z and adds (0, 50, 0), so the tween moves the message straight
            // up.
            m_tweenPos.To = new Vector3(m_tweenPos.From.x, pos.y, m_tweenPos.From.z) + m_moveVec;
            m_tweenPos.ResetTween();
            m_tweenScale.ResetTween();
        }

    }
}
