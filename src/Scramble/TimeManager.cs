/*
 * Drives the fixed-step simulation clock. RefleshTimer adds the frame's real delta, scaled by a
 * speed ratio, to a target time. TryUpdateBoardTime then advances board time by 60 ms steps while
 * the next step stays within both that target and the update limit. Game time advances alongside
 * board time unless the debug unlimited-time flag is set. The display timer shows the rule's
 * remaining time. Online, the ratio speeds up or stops the board depending on how far it is from
 * the limit, so it can catch up.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;


namespace Scramble
{
		namespace InGame
		{
				namespace Model
				{
						using Controller;

						public class TimeManager
						{
								/// <summary>
								/// Added to the current board time to schedule user commands, so a
								/// command is processed 1060 ms of board time later.
								/// </summary>
								private const int INPUT_ORDER_DELAY = 1060;
								public const int RESOLUTION_MSEC = 60;// Updateの更新周期


								private int m_boardUpdateLimitMsec;
								/// <summary>
								/// Target board time in seconds, built up from scaled frame deltas.
								/// </summary>
								private float m_targetTime;

								private FFloat32 CONNECT_JUDGE_TIME = new FFloat32 (0.5f);

								private BoardTime m_boardTime = new BoardTime (0);//UpDate 進行 用
								private BoardTime m_gameTime = new BoardTime (0);
								private BoardTime m_displayTime = new BoardTime (0);

								public TimeManager ()
								{

								}

								public BoardTime boardTime
								{
										get {
												return m_boardTime;
										}
								}

								/// <summary>
								/// Online, the board may run 350 ms past the limit set by
								/// SetBoardUpdateLimmitMsec. Locally the limit is 3600000 ms, which
								/// is one hour, so it does not stop the board. A non-zero debug
								/// value takes priority over both.
								/// </summary>
								public int GetBoardUpdateLimitMsec (InGameController igc)  //現在のボードアップデートのタイムリミット
								{
										if (InGameDebug.Instance.forceStopBoardTime != 0) {
												return InGameDebug.Instance.forceStopBoardTime;
										}

										if (this.IsUsePhotonTime (igc)) {
												return m_boardUpdateLimitMsec + 350;
										}

										//ローカルだったら何もしない、全部プロセスを回す
										return 3600000;
								}

								/// <summary>
								/// An online fake AI match is timed like a local match.
								/// </summary>
								private bool IsUsePhotonTime (InGameController igc)
								{
										if (igc.IsOnlineFakeAI ()) {
												return false;
										}
										if (Utility.IsOnlineBattleMode ()) {
												return true;
										}
										return false;
								}

								public void SetBoardUpdateLimmitMsec (int msec)//次のボードアップデートのリミットを設定
								{
										m_boardUpdateLimitMsec = msec;
								}

								public BoardTime gameTime
								{
										get {
												return m_gameTime;
										}
								}

								public BoardTime displayTime
								{
										get {
												return m_displayTime;
										}
								}



								public void ResetTime ()
								{
										m_boardTime.ResetTime ();
										m_gameTime.ResetTime ();
										m_displayTime.ResetTime ();
										m_targetTime = 0;
								}

								/// <summary>
								/// Resets game and display time, but leaves board time and the
								/// target time running.
								/// </summary>
								public void FullRepair ()
								{
										m_gameTime.ResetTime ();
										m_displayTime.ResetTime ();
								}

								/// <summary>
								/// Call once per frame, before the TryUpdateBoardTime loop, so the
								/// target time includes the frame's delta.
								/// </summary>
								public void RefleshTimer (InGameController igc)
								{
										SetupNextTargetTime (igc);
										UpdateDisplayTimer (igc);
								}

								public int GetUserCommandProcTime ()
								{
										int boardMilliSec = boardTime.milliSec;
										return boardMilliSec + INPUT_ORDER_DELAY;
								}

								/// <summary>
								/// Returns true after advancing one step, so the caller can loop
								/// until it returns false. For example, with board time 5000 ms and
								/// a target of 5.1 s, the step to 5060 is taken, but 5120 would
								/// exceed 5100 and is refused.
								/// </summary>
								public bool TryUpdateBoardTime (bool finish, InGameController igc)
								{
										if (finish) {//リザルト演出中でした
												return false;
										}

										int boardLimmit = GetBoardUpdateLimitMsec (igc);

										//現在のボードUpdateの時間がリミットに達している場合はFalse
										if (m_boardTime.milliSec >= boardLimmit) {
												return false;
										}

										if (m_boardTime.milliSec + RESOLUTION_MSEC <= GetTargetTimeMilliSec ()) {
												//つまり、次のボードUpdateの時間は、TargetTimeというリミットを超えていない

												m_boardTime.AddTime (RESOLUTION_MSEC);

												if (InGameDebug.Instance.unlimitedTime == false) {
														m_gameTime.AddTime (RESOLUTION_MSEC);
												}

												return true;
										}

										return false;
								}

								private int GetTargetTimeMilliSec ()
								{
										int milliSec = (int)(m_targetTime * 1000);
										return milliSec;
								}

								private void SetupNextTargetTime (InGameController igc)
								{
										float tarTimerRatio = GetBoardUpdateTimeRatio (igc);
										float progress = Time.deltaTime * tarTimerRatio;

										// Limits the target time to at most 1 second of gain per
										// frame, even after a long frame or at a high ratio.
										if (progress > 1f) {
												progress = 1f;
										}
								
										m_targetTime += progress;
								}

								public void UpdateDisplayTimer (InGameController igc)
								{
										// The limit is in seconds, so for example a 180 s limit at
										// game second 30 displays 150000 ms.
										m_displayTime.milliSec = (igc.rule.limitTime - m_gameTime.sec) * 1000;
								}

								// 状態をみて正しい進行時間比を返す
								private float GetBoardUpdateTimeRatio (InGameController igc)
								{
										float ratio = 1f;
										if (igc.IsOnlineFakeAI ()) {
												return 1f;
										}
										if (Utility.IsOnlineBattleMode ()) {//オンラインだったら
												// Online catch-up depends on how far the board is
												// behind the limit: more than 2000 ms behind runs at
												// triple speed, more than 1000 ms at double speed,
												// and past the limit the board stops.
												int deltaTime = GetBoardUpdateLimitMsec (igc) - m_boardTime.milliSec;
												if (deltaTime > 2000) {
														ratio = 3f;
												} else if (deltaTime > 1000) {
														ratio = 2f;
												} else if (deltaTime < 0) {
														ratio = 0f;
												}
										} else {//ローカルだったら
												ratio = InGameDebug.Instance.boardGameSpeed;
												// Locally, the debug game speed applies, and the
												// board stops while a card is being selected if the
												// controller pauses the game for card selection.
												if (igc.IsCardSelectGameStop()) {
														if(igc.footerView.IsCardSelecting()){//カードを選択中だったら
																ratio = 0f;
														}
												}
										}
										// The chosen ratio is also applied to unit animation
										// speed, so animations pause or speed up together with the
										// board.
										Utility.SetUnitAnimationSpeedRatio (ratio);
										return ratio;
								}

						}
				}
		}
}
