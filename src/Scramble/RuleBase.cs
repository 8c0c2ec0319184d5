/*
 * Holds the match state that is shared across rule types: the time limit, maximum mana, sudden
 * death and mana bonus flags, and the final result. Subclasses decide when a match ends by
 * overriding IsFinish, which sets m_result. The win, lose, draw and retire queries then read that
 * result from one player's absolute board location. Entering sudden death extends the effective
 * time limit by m_additionalTime, which subclasses fill in.
 */
namespace Scramble
{
		namespace InGame
		{
				namespace Model
				{
						using Controller;

						public abstract class RuleBase
						{
								private bool m_canSuddenDeath;
								private bool m_suddenDeath;
								private bool m_manaBonusTimeStarted;
								private int m_maxMana;

								protected ResultType m_result;
								protected int m_additionalTime;
								/// <summary>
								/// Extra time added to limitTime. It stays 0 until GoSuddenDeath
								/// copies m_additionalTime into it.
								/// </summary>
								private int m_expTime;
								protected int m_manaBonusStartTime;
								private int m_limitTime;

								protected RuleBase (int time, int mana)
								{
										m_limitTime = time;
										m_maxMana = mana;
								}

								public void SetSuddenDeathEnable (bool ok)
								{
										if (ok) {
												m_canSuddenDeath = true;
										} else {
												m_canSuddenDeath = false;
										}
								}

								/// <summary>
								/// Calling this again has no effect, so the extension is added only
								/// once.
								/// </summary>
								public void GoSuddenDeath ()
								{
										if (m_suddenDeath) {
												return;
										}
										m_suddenDeath = true;
										m_expTime = m_additionalTime;
								}

								public void GoManaBonusTime ()
								{
										if (m_manaBonusTimeStarted) {
												return;
										}
										m_manaBonusTimeStarted = true;
								}

								public ResultType result {
										get {
												return m_result;
										}
								}

								public int additionalTime {
										get {
												return m_additionalTime;
										}
								}

								public int manaBonusStartTime {
										get {
												return m_manaBonusStartTime;
										}
								}

								/// <summary>
								/// The getter returns the base limit plus any sudden death
								/// extension, but the setter only replaces the base. For example,
								/// with a 180 s limit and 60 s of additional time, limitTime is 240
								/// after GoSuddenDeath.
								/// </summary>
								public int limitTime {
										get {
												return m_limitTime + m_expTime;
										}
										set {
												m_limitTime = value;
										}
								}

								/// <summary>
								/// Strictly greater: with limitTime 240, time 240 is not yet up,
								/// but 241 is.
								/// </summary>
								public bool IsTimeUp (int currentTime)
								{
										return limitTime < currentTime;
								}

								public bool IsManaBonusTime ()
								{
										return m_manaBonusTimeStarted;
								}

								public int maxMana {
										get {
												return m_maxMana;
										}
								}

								/// <summary>
								/// Base behaviour sets a DRAW result but never ends the match.
								/// </summary>
								public virtual bool IsFinish (InGameController ingame)
								{
										m_result = ResultType.DRAW;
										return false;
								}

								public bool IsSuddenDeath ()
								{
										return m_suddenDeath;
								}

								public bool CanSuddenDeath ()
								{
										if (m_canSuddenDeath && !m_suddenDeath) {
												return true;
										}
										return false;
								}

								public bool IsPlayerWin (Player myPlayer)
								{
										// POSITIVE_SIDE_WIN and POSITIVE_SIDE_LOSE are stated from
										// the positive side, so for a negative-side player the
										// meaning is reversed.
										if (Utility.GetBoardAbsoluteLocation (myPlayer.connectionType) == Board.AbsoluteLocation.POSITIVE && m_result == ResultType.POSITIVE_SIDE_WIN) {
												return true;
										} else if (Utility.GetBoardAbsoluteLocation (myPlayer.connectionType) == Board.AbsoluteLocation.NEGATIVE && m_result == ResultType.POSITIVE_SIDE_LOSE) {
												return true;
										}
										return false;
								}

								public bool IsPlayerLose (Player myPlayer)
								{
										if (Utility.GetBoardAbsoluteLocation (myPlayer.connectionType) == Board.AbsoluteLocation.NEGATIVE && m_result == ResultType.POSITIVE_SIDE_WIN) {
												return true;
										} else if (Utility.GetBoardAbsoluteLocation (myPlayer.connectionType) == Board.AbsoluteLocation.POSITIVE && m_result == ResultType.POSITIVE_SIDE_LOSE) {
												// RETIRE counts as a loss only for the positive
												// side. A negative-side player is neither winner nor
												// loser on RETIRE, so IsPlayerDraw returns true for
												// them.
												return true;
										} else if (Utility.GetBoardAbsoluteLocation (myPlayer.connectionType) == Board.AbsoluteLocation.POSITIVE && m_result == ResultType.RETIRE) {
												return true;
										}
										return false;
								}

								public void Retired ()
								{
										m_result = ResultType.RETIRE;
								}

								/// <summary>
								/// Also true before any result is set, as long as m_result holds
								/// neither a win nor a lose value for this player.
								/// </summary>
								public bool IsPlayerDraw (Player myPlayer)
								{
										if (!IsPlayerWin (myPlayer) && !IsPlayerLose (myPlayer)) {
												return true;
										}
										return false;
								}

								public bool IsPlayerRetire ()
								{
										if (m_result == ResultType.RETIRE) {
												return true;
										}
										return false;
								}

								/// <summary>
								/// Returns the base limit without the sudden death extension.
								/// </summary>
								public int GetOriginLimitTime ()
								{
										return m_limitTime;
								}
						}
				}
		}
}
