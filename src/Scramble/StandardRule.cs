/*
 * Implements the standard rule on top of RuleBase: a fixed maximum of 10 mana and an optional
 * sudden death period. The match ends when an encampment is broken, and otherwise on time or on
 * broken fort counts. IsFinish runs in order: a sticky RETIRE, then encampment destruction, then
 * either the sudden death check or the normal check. Online and replay matches are decided by fort
 * counts; offline matches resolve time-outs differently.
 */
using Scramble.InGame.Model;

namespace Scramble
{
		namespace InGame
		{
				namespace Model
				{
						using Controller;

						public class StandardRule : RuleBase
						{
								public StandardRule (int gameTime, int manaStartTime, int suddenDeathTime)
										: base (gameTime, 10)
								{
										m_manaBonusStartTime = manaStartTime;
										m_additionalTime = suddenDeathTime;
										// A sudden death time of 0 or less disables sudden death,
										// so CanSuddenDeath stays false.
										SetSuddenDeathEnable (suddenDeathTime > 0);
								}

								public override bool IsFinish (InGameController igc)
								{
										Board board = igc.board;
										bool isPositiveSideBroken = board.positiveEncampmentInfo.isCampBroken;
										bool isNegativeSideBroken = board.negativeEncampmentInfo.isCampBroken;

										// Once Retired has set RETIRE, it is kept and the match
										// counts as finished on every later check.
										if (m_result == ResultType.RETIRE) {
												return true;
										}

										// Both encampments broken on the same check gives a draw,
										// whatever the fort counts are.
										if (isPositiveSideBroken && isNegativeSideBroken) {
												m_result = ResultType.DRAW;
												return true;
										} else if (isPositiveSideBroken) {
												m_result = ResultType.POSITIVE_SIDE_LOSE;
												return true;
										} else if (isNegativeSideBroken) {
												m_result = ResultType.POSITIVE_SIDE_WIN;
												return true;
										}

										if (IsSuddenDeath ()) {
												return SuddendeathCheck (igc);
										} else {
												return NormalCheck (igc);
										}
								}

								/// <summary>
								/// Online or in a replay, the match ends as soon as the broken fort
								/// counts differ, and the side with fewer broken forts wins. For
								/// example, positive 1 and negative 2 gives POSITIVE_SIDE_WIN. If
								/// the counts are still equal when time is up, the result is a
								/// draw. Offline, only the time-out ends sudden death, and it
								/// counts as a positive-side loss.
								/// </summary>
								private bool SuddendeathCheck (InGameController igc)//サドンデスルール
								{
										Board board = igc.board;
										int positiveSideBrokenFortCount = board.positiveEncampmentInfo.brokenMyFortCount;
										int negativeSideBrokenFortCount = board.negativeEncampmentInfo.brokenMyFortCount;

										if (Utility.IsOnlineBattleMode () ||igc.IsReplayMode()) {
												if (IsTimeUp (igc.time.gameTime.sec)) {
														m_result = ResultType.DRAW;
														return true;
												}

												if (positiveSideBrokenFortCount < negativeSideBrokenFortCount) {//砕かれた砦が少ない方が勝ち
														m_result = ResultType.POSITIVE_SIDE_WIN;
														return true;
												} else if (positiveSideBrokenFortCount > negativeSideBrokenFortCount) {
														m_result = ResultType.POSITIVE_SIDE_LOSE;
														return true;
												}

										} else {
												if (IsTimeUp (igc.time.gameTime.sec)) {
														m_result = ResultType.POSITIVE_SIDE_LOSE;
														return true;
												}
										}

										return false;
								}

								/// <summary>
								/// Before time is up, this check never ends the match. At time-up,
								/// online and replay games compare broken forts, and equal counts
								/// give a draw. Offline games always end in a draw.
								/// </summary>
								private bool NormalCheck (InGameController igc)//通常判定
								{
										Board board = igc.board;
										int positiveSideBrokenFortCount = board.positiveEncampmentInfo.brokenMyFortCount;
										int negativeSideBrokenFortCount = board.negativeEncampmentInfo.brokenMyFortCount;

										if (IsTimeUp (igc.time.gameTime.sec)) {//通常時間切れ
												if (Utility.IsOnlineBattleMode () || igc.IsReplayMode()) {
														if (positiveSideBrokenFortCount < negativeSideBrokenFortCount) {//砕かれた砦が少ない方が勝ち
																m_result = ResultType.POSITIVE_SIDE_WIN;
																return true;
														} else if (positiveSideBrokenFortCount > negativeSideBrokenFortCount) {
																m_result = ResultType.POSITIVE_SIDE_LOSE;
																return true;
														}
														m_result = ResultType.DRAW;
														return true;
												} else {
														m_result = ResultType.DRAW;
														return true;
												}
										}

										return false;
								}

						}
				}
		}
}
