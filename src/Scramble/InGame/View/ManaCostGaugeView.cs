/*
 * Lights one cost marker at a time from a serialized list indexed by cost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Util;

namespace Scramble.InGame.View
{
    public class ManaCostGaugeView : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> m_costLight;

        /// <summary>
        /// Remembered so Hide can switch off exactly the marker that Show turned on.
        /// </summary>
        private GameObject m_activeObject;

        private bool m_show = false;

        public void Show( int cost)
        {
            Hide();
            // Hide always runs first, so a cost of 0 or above ten leaves nothing lit. Cost 3
            // activates list entry 2.
            if (cost == 0 || cost > 10)
            {
                return;
            }

            m_activeObject = m_costLight[cost - 1];
            m_activeObject.SetActive( true );
        }

        public void Hide()
        {
            if (m_activeObject != null)
            {
                m_activeObject.SetActive( false );
                m_activeObject = null;
            }
        }
    }
}
