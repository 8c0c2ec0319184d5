/*
 * Routes pause requests to the in-game controller, which Start finds by object name. Both an
 * application pause and the back button are ignored in tutorial, beginner quest or online battle
 * mode, and while the controller's tapPauseButton flag is set. Otherwise they pause through the
 * controller.
 */
using UnityEngine;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Sound;
using Scramble.InGame.Controller;

namespace Scramble.InGame.View
{
    public class PauseButton : MonoBehaviour
    {
        private InGameController m_igc;

        private void Start()
        {
            m_igc = GameObject.Find( "InGameController" ).GetComponent< InGameController >();
        }

        /// <summary>
        /// Unity also calls this with false on resume, and the !isPause test ignores that case.
        /// Unlike the back button, this path does not deselect the footer card.
        /// </summary>
        private void OnApplicationPause( bool isPause )
        {
            if( m_igc.IsTutorial() || m_igc.IsBeginnerQuest() || Utility.IsOnlineBattleMode() || !isPause )
            {
                return;
            }

            if (m_igc.tapPauseButton)
            {
                return;
            }
            
            m_igc.DoPauseButton();
        }

        public void OnBackButton()
        {
            if( m_igc.IsTutorial() || m_igc.IsBeginnerQuest() || Utility.IsOnlineBattleMode() )
            {
                return;
            }

            if (m_igc.tapPauseButton)
            {
                return;
            }
            
            TapPauseButton();
        }

        public void TapPauseButton()
        {
            m_igc.footerView.DeselectCard( true );
            m_igc.DoPauseButton();
        }

        public void TouchPauseButton()
        {
            // A touch only deselects the card; the actual pause happens through TapPauseButton.
            m_igc.footerView.DeselectCard( true );
        }
    }
}
