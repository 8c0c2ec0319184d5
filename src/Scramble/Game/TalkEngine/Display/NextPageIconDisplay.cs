/*
 * Shows or hides the next-page icon object through the isDisplay setter.
 */
using UnityEngine;

namespace Scramble.Game.TalkEngine.Display
{
    public class NextPageIconDisplay : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_icon;

        public bool isDisplay
        {
            set
            {
                m_icon.SetActive(value);
            }
        }

        private void Start()
        {
        }

        private void Update()
        {

        }
    }
}
