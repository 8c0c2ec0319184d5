/*
 * Shows a banner in an on or off look. SetSwitch activates this object and the off layer, and
 * shows the on layer only when isOn. Hidden hides both layers but leaves this object active.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;

namespace Scramble.Game.Common
{
    public class MenuParts_BannerSwitch : MonoBehaviour
    {
        [SerializeField] private GameObject m_offObj;
        [SerializeField] private GameObject m_onObj;

        public void SetSwitch(bool isOn)
        {
            gameObject.SetActive(true);
            m_offObj.SetActive(true);
            m_onObj.SetActive(isOn);
        }

        public void Hidden()
        {
            m_offObj.SetActive(false);
            m_onObj.SetActive(false);
        }
    }
}
