/*
 * Final state of a match. On entry it stops the BGM, terminates units, and plays the result movie
 * and lord animations and voices, except in replays. It then hides the in-game UI, cameras,
 * emotion and stamp windows. Each update keeps orders and the board and timer views running until
 * m_stateFinishTime passes. Leaving releases the object pool and goes to the result screen.
 */
using UnityEngine;

using Scramble.InGame;
using Scramble.InGame.Model;
using Scramble.InGame.View;

using Norberex.BaseSystem.Sound;

using Scramble.Game.Sound;

namespace Scramble.InGame.Controller
{
    //============================================================
    // ゲーム終了
    //============================================================
    public class InGameStateFinish : InGameStateBase
    {
        float m_finishedTimer = 0f;
        /// <summary>
        /// Seconds to stay before finishing: 4 normally, cut to 0.1 in replay mode so replays move
        /// almost directly to the result.
        /// </summary>
        float m_stateFinishTime = 4.0f;

        //------------------------------------------------------------
        /// @brief コンストラクタ
        //------------------------------------------------------------
 
        public InGameStateFinish()
        {

        }

        public override void StateInitialize(InGameController igc)
        {
            igc.bgmManager.StopBGM(0.0f);
            igc.viewManager.DisableLastAlert();
			igc.board.TerminateUnits();
            if (igc.IsReplayMode())
            {
                m_stateFinishTime = 0.1f;
            }
            else
            {
                // The result movie plays only while isPlayLordResultMovie is still set;
                // InGameStateGame clears it on a time-up win or loss and on an online or replay
                // time-up draw.
                if (igc.isPlayLordResultMovie)
                {
                    PlayLordResultMovie(igc);
                }
                FinishLordAnimation(igc);
            }
            // lord1Movie is shown and lord2Movie hidden whether or not a movie was started above.
            igc.viewManager.lord1Movie.gameObject.SetActive(true);
			igc.viewManager.lord2Movie.gameObject.SetActive(false);
            igc.viewManager.countDownView.ResetView();

			igc.viewManager.HidePauseButton();
			igc.viewManager.cameraUnitUI.gameObject.SetActive( false );
			igc.viewManager.cameraFooter.gameObject.SetActive( false );
			igc.viewManager.cameraCRI.gameObject.SetActive( false );
            igc.viewManager.footerView.gameObject.SetActive(false);

            // エモーション非アクティブ化
            igc.viewManager.emoButton.SetActive( false );
			igc.viewManager.emoMuteButton.gameObject.SetActive( false );

            igc.viewManager.stampWindow.CloseWindow();
			igc.viewManager.myStamp.ForceClose();
			igc.viewManager.rivalStamp.ForceClose();
			igc.viewManager.resultCountView.EndCutIn();
        }

        public override void StateUpdate(InGameController igc)
        {
            igc.UpdateOrder();
            UpdateView(igc);
            
            m_finishedTimer += Time.deltaTime;
            if (m_finishedTimer > m_stateFinishTime)
            {
                m_stateFinish = true;
            }
        }

        public override void StateTerminate(InGameController igc)
        {
            // Photon logging goes back to informational level; InGameStateInitialize lowered it to
            // errors only for the match.
            PhotonNetwork.logLevel = PhotonLogLevel.Informational;

            // The pool is released before GoToResult is called.
            igc.viewManager.objectPool.ReleaseAllPool();

            igc.GoToResult();
		}

        public override InGameStateBase GetNextState(InGameController igc)
        {
            return new InGameStateNull();
        }


        private void UpdateView(InGameController igc)
        {
            igc.board.UpdateBoardView(igc);
            // タイム描画
            igc.viewManager.timerView.nowSec = igc.time.displayTime.sec;
        }

        /// <summary>
        /// Picks the win, lose or draw cutin path from the rule's verdict for the local player and
        /// plays it on lord1Movie; draw is used when the player neither won nor lost.
        /// </summary>
        private void PlayLordResultMovie(InGameController igc)
        {
            string result;
            Player myPlayer = igc.board.GetMyPlayer();
            if (igc.rule.IsPlayerWin(myPlayer))
            {
                result = Scramble.Lib.File.ResourceFile.GetFilePath(CutinPath.GetResultWinCutinPath());
            }
            else if (igc.rule.IsPlayerLose(myPlayer))
            {
                result = Scramble.Lib.File.ResourceFile.GetFilePath(CutinPath.GetResultLoseCutinPath());
            }
            else
            {
                result = Scramble.Lib.File.ResourceFile.GetFilePath(CutinPath.GetResultDrawCutinPath());
            }
            igc.viewManager.lord1Movie.PlayMovie(result, true, null);
        }

        /// <summary>
        /// Plays the stage result animation for the local player, a lord animation for every player
        /// on its team, and one voice for the local player. A draw uses the lose animation for the
        /// team. On a loss the retire voice replaces the lose voice when the rule reports a retire,
        /// and the win voice is skipped when tutorialWinVoiceOff is set.
        /// </summary>
        private void FinishLordAnimation(InGameController igc)
        {
            ViewManager view = igc.viewManager;
            Player myPlayer = igc.board.GetMyPlayer();
            Player[] teamPlayers = igc.board.GetPlayers(Board.Side.PLAYER_TEAM);

            if( igc.rule.IsPlayerWin( myPlayer ) )
            {
                view.stageRoot.PlayResultWin( myPlayer );
                foreach( Player player in teamPlayers )
                {
                    player.PlayLordAnimWin();
                }
                if( !igc.tutorialWinVoiceOff )
                {
                    myPlayer.PlayVoiceWin();
                }
            }
            else if( igc.rule.IsPlayerLose( myPlayer ) )
            {
                view.stageRoot.PlayResultLose( myPlayer );
                foreach( Player player in teamPlayers )
                {
                    player.PlayLordAnimLose();
                }
                if( igc.rule.IsPlayerRetire() )
                {
                    myPlayer.PlayVoiceRetire();
                }
                else
                {
                    myPlayer.PlayVoiceLose();
                }
            }
            else
            {
                view.stageRoot.playResultDraw( myPlayer );
                foreach( Player player in teamPlayers )
                {
                    player.PlayLordAnimLose();
                }
                myPlayer.PlayVoiceDraw();
            }
        }    
    }
} // ns inGame
