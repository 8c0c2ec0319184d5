/*
 * Runs the live battle. Each update advances orders, checks the Photon room in synced battles,
 * and, when battle updates are enabled, moves the clock and steps the board in ticks until the
 * rule reports a finish. A pause tap or a replay exit also ends the state. OnFinish separates a
 * time-up, which may lead to sudden death or a result cutin, from other finishes, and switches to
 * result music. It reports the match finish unless only a middle quest wave was won.
 */
using UnityEngine;

using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;
using Scramble.InGame.View;
using Scramble.Game.Sound;

using Scramble.InGame;
using Norberex.BaseSystem.Sound;

namespace Scramble.InGame.Controller
{
	//============================================================
	// ゲーム
	//============================================================
	public class InGameStateGame : InGameStateBase
	{
		/// <summary>
		/// Countdown to the next board time send in synced battles; starting at 0 makes the first
		/// send happen on the first update, after which it resets to 0.4 seconds.
		/// </summary>
		float     m_boardTimeSendInterval = 0f;
		/// <summary>
		/// Set by CheckConnectError together with m_stateFinish so GetNextState picks the
		/// connection error state ahead of every other exit.
		/// </summary>
		bool	  m_toConnectError = false;

		/// <summary>
		/// Seconds since the replay menu was opened; the menu closes once this passes 4.
		/// </summary>
		float m_replayCloseTimer;
		//------------------------------------------------------------
		/// @brief コンストラクタ
		//------------------------------------------------------------
		public InGameStateGame()
		{

		}

		public override void StateInitialize(InGameController igc)
		{
			// Board updates resume on entry and pause again in StateTerminate, so they run only
			// while this state is active.
			igc.ResumeBoardUpdate();
		}

		public override void StateUpdate(InGameController igc)
		{
			igc.UpdateOrder();	

			if ( igc.IsEnableSyncBattle() )
			{
				CheckConnectError(igc);
			}

			if (igc.IsUpdateBattle())
			{
				UpdateTime(igc);
				UpdateInBoard(igc);
			}

			if( igc.tapPauseButton )
			{
				m_stateFinish = true;
			}
			if( igc.IsExitReplay())
			{
				m_stateFinish = true;
			}
			UpdateView( igc );

			if(igc.IsReplayMode())
			{
				ReplayUpdate(igc);
			}
		}

		/// <summary>
		/// While the menu is open the timer counts up and closes it after 4 seconds; while it is
		/// closed, a mouse or tap release opens it and restarts the timer.
		/// </summary>
		private void ReplayUpdate(InGameController igc)
		{
			if (igc.viewManager.IsReplayMenuOpened() )
			{
				m_replayCloseTimer += Time.deltaTime;
				if (m_replayCloseTimer > 4.0f)
				{
					igc.viewManager.CloseReplayMenu();
				}
			}
			else
			{
				if (Input.GetMouseButtonUp(0))
				{
					m_replayCloseTimer = 0f;
					igc.viewManager.OpenReplayMenu();
				}
			}
		}

		public override void StateTerminate(InGameController igc)
		{
			igc.PauseBoardUpdate();
		}

		public override InGameStateBase GetNextState(InGameController igc)
		{
			// The order of checks sets priority: connection error, replay exit, pause, a cleared
			// middle wave, castle fall, then normal end.
			if( m_toConnectError )
			{
				return new InGameStateConnectError();
			}

			// 途中でゲームがとまったらリプレイ終了
			if( igc.IsExitReplay() )
			{
				return new InGameStateReplayExit();
			}

			if ( igc.tapPauseButton )
			{
				return new InGameStatePause();
			}

			// 次のウェーブへ: フェードアウトしてセットアップからやり直す
			if( IsWaveClear(igc) )
			{
				igc.CountUpWaveIndex();
				return new InGameStateFadeOut();
			}

			if( igc.IsFinishStateFallenCastle() )
			{
				return new InGameStateFallenCastle();
			}
			return new InGameStateGameEnd();
		}

		/// <summary>
		/// The player won a quest wave that is not the quest's last one. Online battles and
		/// replays read a default quest record and always end after one fight.
		/// </summary>
		private bool IsWaveClear(InGameController igc)
		{
			if (igc.scene.IsBattleModeOnline() || igc.IsReplayMode())
			{
				return false;
			}
			return !igc.IsLastWave() && igc.rule.IsPlayerWin(igc.board.GetMyPlayer());
		}

		private void UpdateView( InGameController igc )
		{
			igc.board.UpdateBoardView(igc);
			igc.viewManager.timerView.nowSec = igc.time.displayTime.sec;
			igc.viewManager.countDownView.UpdateCountDown(igc);
			igc.cutinManager.UpdateCutinManager();
        }

		/// <summary>
		/// Runs one tick for each true result from TryUpdateBoardTime, which also receives
		/// m_stateFinish; each tick runs orders, spawns and the board, then tests the finish rule.
		/// </summary>
		private void UpdateInBoard(InGameController igc)
		{
			while (igc.time.TryUpdateBoardTime(m_stateFinish, igc))
			{
				igc.UpdateOrder();
				igc.spawner.UpdateSpawn(igc);
				igc.board.UpdateBoard(igc);

				if (igc.rule.IsFinish(igc))
				{
					// A sudden-death draw leaves m_stateFinish false, so ticks keep running with
					// the extra time.
					OnFinish(igc);
				}
			}
		}

		private void OnFinish(InGameController igc)
		{
			// A finish past the time limit goes to the time-up handling; any other finish switches
			// the music and ends the state directly.
			if (IsTimeUp(igc))
			{
				OnFinishTimeUp(igc);
			}
			else
			{
				ChangeBGM(igc);

				// 通常終了
				m_stateFinish = true;
			}

			// 途中のウェーブに勝っただけなら対戦は終わらない
			if (m_stateFinish && !IsWaveClear(igc))
			{
				igc.FinishAPI();
			}
		}

		/// <summary>
		/// Resolves a time-up. A draw goes to sudden death if the rule allows it. Otherwise, for
		/// any draw, win or loss, online play and replays show a result count cutin and set
		/// isOnlineBattleTimeUp. Offline play instead shows the time-up cutin, plus a player result
		/// cutin for a win or loss.
		/// </summary>
		private void OnFinishTimeUp(InGameController igc)
		{
			Board board = igc.board;
			// Each team's brokenMyFortCount is read and passed to the result count cutin as the
			// enemy count, then the own count.
			int enemyCampBreakCount = board.GetEncampmentInfo(Board.Side.ENEMY_TEAM).brokenMyFortCount;
			int myCampBreakCount = board.GetEncampmentInfo(Board.Side.PLAYER_TEAM).brokenMyFortCount;

			// Replays count as online here, so they show the same result count cutin.
			bool isOnline = Utility.IsOnlineBattleMode() || igc.IsReplayMode();

			// 引き分け
			if(igc.rule.result == Scramble.InGame.Model.ResultType.DRAW)
			{
				if (igc.rule.CanSuddenDeath())
				{
					// サドンデス突入
					SetupSuddenDeathMode(igc);
				}
				else
				{
					if (isOnline)
					{
						igc.isPlayLordResultMovie = false;
						igc.viewManager.resultCountView.RequestCutInResultCount(Scramble.InGame.View.ResultType.Draw, enemyCampBreakCount, myCampBreakCount);
						igc.isOnlineBattleTimeUp = true;
					}
					else
					{
						igc.cutinManager.RequestTimeUpCutin();
					}

					ChangeBGM(igc);

					// 通常終了
					m_stateFinish = true;
				}
			}
			// 勝敗決める
			else
			{
				igc.isPlayLordResultMovie = false;

				// 通常終了カットイン
				Player player = igc.board.GetMyPlayer();
				if (isOnline)
				{
					igc.viewManager.resultCountView.RequestCutInResultCount(igc, player, enemyCampBreakCount, myCampBreakCount);
					igc.isOnlineBattleTimeUp = true;
				}
				else
				{
					igc.cutinManager.RequestTimeUpCutin();
					igc.cutinManager.RequestPlayerResultCutinTop(igc, player);
				}
				
				ChangeBGM(igc);

                // 通常終了
                m_stateFinish = true;
            }
		}

		/// <summary>
		/// Time is up only when gameTime strictly exceeds limitTime; at exactly the limit the game
		/// continues.
		/// </summary>
		private bool IsTimeUp(InGameController igc)
		{
			// 規定時間過ぎたらゲーム終了
			if (igc.time.gameTime.sec > igc.rule.limitTime)
			{
				return true;
			}
			return false;
		}

		// 終了BGMに変更する

		private void ChangeBGM(InGameController igc)
		{
			Player player = igc.board.GetMyPlayer();
			igc.bgmManager.StopBGM(igc.bgmManager.fadeOutBGMTime);
			igc.bgmManager.StopResultME();
            //勝利確定でリザルトMEが流れ始めているので、フェード終了に後から合わせて開始するように設定
			if (igc.rule.IsPlayerWin(player))
			{
				igc.bgmManager.PlayWinME(igc.bgmManager.delayResultBGMTime);
			}
			else
			{
				igc.bgmManager.PlayLoseME(igc.bgmManager.delayResultBGMTime);
            }
		}
		/// <summary>
		/// In synced battles the board time limit is sent every 0.4 seconds of frame time;
		/// RefleshTimer then advances the game clock.
		/// </summary>
		private void UpdateTime(InGameController igc)
		{
			if ( igc.IsEnableSyncBattle() )
			{
				//マスタ側の定期送信
				m_boardTimeSendInterval -= Time.deltaTime;
				if (m_boardTimeSendInterval < 0f)
				{
					igc.photonCommand.PhotonRequestBoardTimeLimit();
					m_boardTimeSendInterval = 0.4f;
				}
			}
	
			// タイム進める
			igc.time.RefleshTimer(igc);

			// 残りNN秒でマナ増量ゾーンへ突入
			if (!igc.rule.IsManaBonusTime() && igc.rule.manaBonusStartTime > (igc.rule.limitTime - igc.time.gameTime.sec) )
			{
				// Starts once the remaining time drops below manaBonusStartTime and the bonus is
				// not already active. With limit 180 and start 60, gameTime 121 leaves 59, so it
				// starts; at 120 it does not.
				SetupManaBonusMode(igc);
			}
		}

		/// <summary>
		/// Marks the rule, then shows the cutin, switches BGM to the mana bonus mode, starts the
		/// effect and boost popup, and plays the bonus sound.
		/// </summary>
		private void SetupManaBonusMode(InGameController igc)
		{
			igc.rule.GoManaBonusTime();
			igc.cutinManager.RequestManaBonusCutin();
			igc.bgmManager.PlayBGM(BGMManager.Mode.MANA_BONUS);
			igc.viewManager.StartManaBonusTimeEffect();
            igc.viewManager.StartManaBoostPopup(2);
            Utility.PlaySE(SoundNameList.SE.MANA_BONUS, 0f);
        }

		/// <summary>
		/// Puts the rule into sudden death and shows the extra time popup with the rule's
		/// additionalTime; the 30 second effect is cleared only outside online battles.
		/// </summary>
		private void SetupSuddenDeathMode(InGameController igc)
		{
			// サドンデス扱いへ
			igc.rule.GoSuddenDeath();

			// サドンデスSE
			igc.cutinManager.RequestSuddenDeathCutin();
			Utility.PlaySE(SoundNameList.SE.SUDDEN_DEATH, 0f);

			// オンライン以外は残り30秒エフェクト消す
			if (!Utility.IsOnlineBattleMode())
			{
				igc.viewManager.Disable30SecTimeEffect();
			}
			
			igc.viewManager.ShowSuddenDeath();
			igc.viewManager.StartExtraTimePopup( igc.rule.additionalTime );
		}

		/// <summary>
		/// Any Photon status other than JoinedRoom ends the state and routes it to
		/// InGameStateConnectError.
		/// </summary>
		private void CheckConnectError(InGameController igc)
		{
			// ルーム参加しているか
			var photon = Scramble.Lib.Photon.PhotonManager.Instance;
			Scramble.Lib.Photon.PhotonManager.eStatus photonStatus = photon.GetStatus();
			int[] roomActorIDs = photon.GetRoomActorIDs();
			bool isError = false;
			if (photonStatus != Scramble.Lib.Photon.PhotonManager.eStatus.JoinedRoom)
			{
				isError = true;
			}

			if( isError )
			{
				m_stateFinish = true;
				m_toConnectError = true;
			}
		}
	}
} // ns Scramble.InGame.Controller
