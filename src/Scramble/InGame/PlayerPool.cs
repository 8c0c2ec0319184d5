/*
 * Builds the match's players from the battle user data and keeps fixed lookups of them by team
 * side, absolute board location and connection type. SetupPlayerPool must run before any getter,
 * because all the arrays and player fields are only filled there. The control type (user or COM)
 * of the visitors depends on online, replay or offline mode. A tag match creates four players;
 * otherwise it creates two. The getters return the arrays cached at setup rather than filtering
 * again.
 */
using System.Linq;

namespace Scramble.InGame
{
		namespace Model
		{
				using Controller;

				public class PlayerPool
				{
						/// <summary>
						/// Indexed in creation order: 0 HOME, 1 VISITOR_1, and in tag matches 2
						/// VISITOR_2 and 3 VISITOR_3.
						/// </summary>
						private Player[] m_players;
						private Player[] m_playerSidePlayers;
						private Player[] m_enemySidePlayers;
						private Player[] m_positiveSidePlayers;
						private Player[] m_negativeSidePlayers;

						private Player m_homePlayer;
						private Player m_visitor1Player;
						private Player m_visitor2Player;
						private Player m_visitor3Player;

						public PlayerPool ()
						{
						}



						public void SetupPlayerPool (InGameController igc, Scramble.Game.Master.BattleUserData homePlayerUserData, Scramble.Game.Master.BattleUserData visitorPlayerUserData1, Scramble.Game.Master.BattleUserData visitorPlayerUserData2, Scramble.Game.Master.BattleUserData visitorPlayerUserData3)
						{
								// Home stays USER in every branch below; only the visitors'
								// control type changes with the mode.
								Player.ControlType homePlayerControlType = Player.ControlType.USER;
								Player.ControlType visitorPlayerControlType = Player.ControlType.USER;
								// Online visitors are COM only when the controller reports an
								// online fake AI. Replays keep them USER, and offline play hands
								// them to the COM.
								if (Utility.IsOnlineBattleMode ()) {
										if (igc.IsOnlineFakeAI ()) {
												visitorPlayerControlType = Player.ControlType.COM;
										} else {
												visitorPlayerControlType = Player.ControlType.USER;
										}
								} else if (igc.IsReplayMode ()) {
										visitorPlayerControlType = Player.ControlType.USER;
								} else {
										visitorPlayerControlType = Player.ControlType.COM;
								}

								// In offline quests, the home player's lordId is replaced in place
								// on the passed user data object, so the caller's data sees the
								// change too.
								if (!Utility.IsOnlineBattleMode ()) {
										if (igc.questDetailRecord.IsDarkDiana ()) {
												if (homePlayerUserData.lordId == 1001) {
														homePlayerUserData.lordId = 3001;
												}
										} else if (igc.questDetailRecord.IsExtraTracy ()) {
												if (homePlayerUserData.lordId == 1003) {
														homePlayerUserData.lordId = 5003;
												}
										}
								}

								// The visitor 2 and 3 user data is ignored outside tag matches.
								int numPlayer = (Utility.IsTagMatchMode ()) ? 4 : 2;

								m_players = new Player[numPlayer];
								m_players [0] = Player.Create (igc, Player.ConnectionType.HOME, homePlayerControlType, Utility.GetBoardSide (Player.ConnectionType.HOME), homePlayerUserData);
								m_players [1] = Player.Create (igc, Player.ConnectionType.VISITOR_1, visitorPlayerControlType, Utility.GetBoardSide (Player.ConnectionType.VISITOR_1), visitorPlayerUserData1);
								if (Utility.IsTagMatchMode ()) {
										m_players [2] = Player.Create (igc, Player.ConnectionType.VISITOR_2, visitorPlayerControlType, Utility.GetBoardSide (Player.ConnectionType.VISITOR_2), visitorPlayerUserData2);
										m_players [3] = Player.Create (igc, Player.ConnectionType.VISITOR_3, visitorPlayerControlType, Utility.GetBoardSide (Player.ConnectionType.VISITOR_3), visitorPlayerUserData3);
								}
								if (homePlayerControlType == Player.ControlType.COM) {
										m_players [0].SetupCom (igc);
								}
								// All visitors share one control type, so they get COM setup
								// together.
								if (visitorPlayerControlType == Player.ControlType.COM) {
										m_players [1].SetupCom (igc);
										if (Utility.IsTagMatchMode ()) {
												m_players [2].SetupCom (igc);
												m_players [3].SetupCom (igc);
										}
								}

								// Side and location groupings are computed once here. Any later
								// change to a player's side or connection type is not reflected in
								// these arrays.
								m_playerSidePlayers = m_players.Where (w => w.teamSide == Board.Side.PLAYER_TEAM).ToArray ();
								m_enemySidePlayers = m_players.Where (w => w.teamSide == Board.Side.ENEMY_TEAM).ToArray ();
								m_positiveSidePlayers = m_players.Where (w => Utility.GetBoardAbsoluteLocation (w.connectionType) == Board.AbsoluteLocation.POSITIVE).ToArray ();
								m_negativeSidePlayers = m_players.Where (w => Utility.GetBoardAbsoluteLocation (w.connectionType) == Board.AbsoluteLocation.NEGATIVE).ToArray ();
								// In a two-player match there is no VISITOR_2 or VISITOR_3 player,
								// so FirstOrDefault leaves those two fields null.
								m_homePlayer = m_players.FirstOrDefault (f => f.connectionType == Player.ConnectionType.HOME);
								m_visitor1Player = m_players.FirstOrDefault (f => f.connectionType == Player.ConnectionType.VISITOR_1);
								m_visitor2Player = m_players.FirstOrDefault (f => f.connectionType == Player.ConnectionType.VISITOR_2);
								m_visitor3Player = m_players.FirstOrDefault (f => f.connectionType == Player.ConnectionType.VISITOR_3);
						}


						/// <summary>
						/// Returns the internal array itself, so callers see all players, including
						/// the nulls-free tag match entries.
						/// </summary>
						public Player[] GetPlayers ()
						{
								return m_players;
						}

						/// <summary>
						/// Returns the array cached at setup. Any side other than PLAYER_TEAM or
						/// ENEMY_TEAM gives null.
						/// </summary>
						public Player[] GetPlayers (Board.Side side)
						{
								switch (side) {
								case Board.Side.PLAYER_TEAM:
										return m_playerSidePlayers;
								case Board.Side.ENEMY_TEAM:
										return m_enemySidePlayers;
								}
								return null;
						}

						/// <summary>
						/// Any location other than POSITIVE or NEGATIVE gives null.
						/// </summary>
						public Player[] GetPlayers (Board.AbsoluteLocation location)
						{
								switch (location) {
								case Board.AbsoluteLocation.POSITIVE:
										return m_positiveSidePlayers;
								case Board.AbsoluteLocation.NEGATIVE:
										return m_negativeSidePlayers;
								}
								return null;
						}

						/// <summary>
						/// Returns null for connection types with no player slot, such as NEUTRAL
						/// or NONE, and for visitors 2 and 3 outside tag matches.
						/// </summary>
						public Player GetPlayer (Player.ConnectionType type)
						{
								switch (type) {
								case Player.ConnectionType.HOME:
										return m_homePlayer;
								case Player.ConnectionType.VISITOR_1:
										return m_visitor1Player;
								case Player.ConnectionType.VISITOR_2:
										return m_visitor2Player;
								case Player.ConnectionType.VISITOR_3:
										return m_visitor3Player;
								}
								return null;
						}
				}
		}
}
